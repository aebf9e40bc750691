/*
 * One record per ScanPoint for a file, holding a Size, the values Lo, mo and C, and a Linear flag,
 * linked by FileID.
 */
using System;

namespace FaSTR.Model.AnalysedProfile
{
    public class LocalSouthern
    {
        public Guid FileID { get; set; }
        public int ScanPoint { get; set; }
        public double Size { get; set; }
        public double Lo { get; set; }
        public double mo { get; set; }
        public double C { get; set; }
        public bool Linear { get; set; }

        public File File { get; set; }
    }
}
