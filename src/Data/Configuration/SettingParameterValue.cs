/*
 * A value for one SettingParameter within one Setting. LocusId is nullable, so a value may or may
 * not be tied to a locus, and it is held as a number or as a string.
 */
using System;

namespace FaSTR.Data.Configuration
{
    public class SettingParameterValue
    {
        public Guid SettingParameterValueId { get; set; }
        public Guid SettingId { get; set; }
        public int SettingParameterId { get; set; }
        public int? LocusId { get; set; }
        public decimal? ValueNumber { get; set; }
        public string ValueString { get; set; }
    }
}
