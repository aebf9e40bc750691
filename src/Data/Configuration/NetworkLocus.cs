/*
 * Ties a LocusId to a Network within a Setting, with the StartScan and EndScan bounds for that
 * pairing and an active flag.
 */
using System;

namespace FaSTR.Data.Configuration
{
    public class NetworkLocus
    {
        public Guid NetworkLocusId { get; set; }
        public Guid SettingId { get; set; }
        public int LocusId { get; set; }
        public Guid NetworkId { get; set; }
        public int StartScan { get; set; }
        public int EndScan { get; set; }
        public bool IsActive { get; set; }
    }
}
