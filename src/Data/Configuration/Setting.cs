/*
 * A named configuration for one profile kit type and instrument, with a creation date, active and
 * UseNeuralNetwork flags, and child networks, network-locus links and parameter values.
 * ProfileKitTypeName and InstrumentName carry names alongside the ids.
 */
using System;
using System.Collections.Generic;
namespace FaSTR.Data.Configuration
{
	public class Setting
	{
		public Guid SettingId { get; set; }
		public string Name { get; set; }
		public DateTime CreatedDate { get; set; }
		public int ProfileKitTypeId { get; set; }
		public int InstrumentId { get; set; }
		public bool IsActive { get; set; }
		public bool UseNeuralNetwork { get; set; }
        public string ProfileKitTypeName { get; set; }
        public string InstrumentName { get; set; }

        public List<Network> Networks { get; set; }
		public List<NetworkLocus> NetworkLoci { get; set; }
        public List<SettingParameterValue> SettingParameterValues { get; set; }
	}
}
