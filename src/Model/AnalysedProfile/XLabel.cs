/*
 * A text label placed at an x position given as a double, added by Graph.AddXLabel.
 */
namespace FaSTR.Model.AnalysedProfile
{
    public class XLabel
    {
        public double X { get; set; }
        public string Label { get; set; }
    }
}
