/*
 * A start-to-end x span for one colour, added by Graph.AddLadderShadow, which skips exact repeats.
 */
namespace FaSTR.Model.AnalysedProfile
{
    public class LadderRange
    {
        public int StartX { get; set; }
        public int EndX { get; set; }
        public int ColourId { get; set; }
    }
}
