/*
 * Configuration for one network under a Setting: a scan range, a peak scan range and an active
 * flag, with child outputs and layers linked back by NetworkId.
 */
using System;
using System.Collections.Generic;

namespace FaSTR.Data.Configuration
{
    public class Network
    {
        public Guid NetworkId { get; set; }
        public Guid SettingId { get; set; }
        public string Name { get; set; }
        public int ScanRange { get; set; }
        public bool IsActive { get; set; }
        public int PeakScanRange { get; set; }

        public Setting Setting { get; set; }

        public List<NetworkOutput> NetworkOutputs { get; set; }
        public List<NetworkLayer> NetworkLayers { get; set; }
    }
}
