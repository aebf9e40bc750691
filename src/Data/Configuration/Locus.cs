/*
 * Configuration record for one locus: range bounds, current and original; expected allele count;
 * stutter slope and intercept; repeat; flags; the colour it belongs to; and its allele and
 * parameter values. CompareTo orders loci by their colour's FileIndex and then by RangeMin.
 */
using FaSTR.Model.AnalysedProfile;
using System;
using System.Collections.Generic;

namespace FaSTR.Data.Configuration
{
    public class Locus
    {
        public int LocusId { get; set; }
        public Guid ProfileKitTypeColourId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public double RangeMin { get; set; }
        public double RangeMax { get; set; }
        public double OriginalRangeMin { get; set; }
        public double OriginalRangeMax { get; set; }
        public bool IsActive { get; set; }
        public int MaxExpectedAlleles { get; set; }
        public double StutterSlope { get; set; }
        public double StutterIntercept { get; set; }
        public int Repeat { get; set; }
        public bool Autosomal { get; set; }
        public bool DuplicateLabelling { get; set; }

        public ProfileKitTypeColour ProfileKitTypeColour { get; set; }

        public List<AlleleValue> AlleleValues { get; set; }
        public List<SettingParameterValue> ConfigurationParameterValues { get; set; }
        /// <summary>
        /// Returns 0 when obj is null or not a Locus, so such input ties. Both loci need
        /// ProfileKitTypeColour set, or reading FileIndex throws. Example: FileIndex 2 against 2
        /// ties, so RangeMin 100 against 150 decides and gives a negative result, and this locus
        /// sorts first.
        /// </summary>
        public int CompareTo(object obj)
        {
            var result = 0;
            var otherLocus = obj as Locus;
            if (otherLocus != null)
            {
                result = this.ProfileKitTypeColour.FileIndex.CompareTo(otherLocus.ProfileKitTypeColour.FileIndex);
                if (result == 0)
                    result = this.RangeMin.CompareTo(otherLocus.RangeMin);
            }
            return result;
        }
    }
}
