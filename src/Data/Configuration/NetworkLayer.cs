/*
 * One layer of a Network, linked by NetworkId, with its neuron count, activation function id,
 * SortOrder and a Matrix held as one string.
 */
using System;

namespace FaSTR.Data.Configuration
{
    public class NetworkLayer
    {
        public Guid NetworkLayerId { get; set; }
        public Guid NetworkId { get; set; }
        public string FileName { get; set; }
        public DateTime LastModifiedDate { get; set; }
        public bool IsActive { get; set; }
        public int NeuronCount { get; set; }
        public int SortOrder { get; set; }
        public int ActivationFunctionId { get; set; }
        public string Matrix { get; set; }
    }
}
