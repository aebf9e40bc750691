/*
 * One output of a Network, identified by OutputId, with a Label flag and a
 * ClassificationProbability held as a decimal.
 */
using System;

namespace FaSTR.Data.Configuration
{
    public class NetworkOutput
    {
        public Guid NetworkOutputId { get; set; }
        public Guid NetworkId { get; set; }
        public int OutputId { get; set; }
        public bool Label { get; set; }
        public decimal ClassificationProbability { get; set; }
    }
}
