/*
 * A named locus band over an x span for one colour, built by Graph.AddLocusBand and also listed on
 * Project.
 */
namespace FaSTR.Model.AnalysedProfile
{
    public class LocusRange
    {
        public int StartX { get; set; }
        public int EndX { get; set; }
        public int ColourId { get; set; }
        public string LocusName { get; set; }
    }
}
