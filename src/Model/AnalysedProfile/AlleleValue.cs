/*
 * One allele value for a locus, keyed by LocusID. It holds Size, Range and WhichPeak, a matching
 * set of offset fields, a sort order, Deleted and IsRare flags, and a scan and size from a ladder.
 */
using System;

namespace FaSTR.Model.AnalysedProfile
{
    public class AlleleValue
    {
        public int AlleleValueID { get; set; }
        public int LocusID { get; set; }
        public string Value { get; set; }
        public double Size { get; set; }
        public double Range { get; set; }
        public int WhichPeak { get; set; }
        public double OffsetSize { get; set; }
        public double OffsetRange { get; set; }
        public int OffsetWhichPeak { get; set; }
        public int SortOrder { get; set; }
        public bool Deleted { get; set; }
        public bool IsRare { get; set; }
        public int ScanFromLadder { get; set; }
        public double SizeFromLadder { get; set; }
    }
}
