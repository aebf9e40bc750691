/*
 * Three coefficients, C0, C1 and C2, stored for one file and linked by FileID and the File
 * property.
 */
using System;

namespace FaSTR.Model.AnalysedProfile
{
    public class LeastSquare
    {
        public Guid FileID { get; set; }
        public double C0 { get; set; }
        public double C1 { get; set; }
        public double C2 { get; set; }

        public File File { get; set; }
    }
}
