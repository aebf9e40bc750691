/*
 * An array of integer data points for one ColourId.
 */
namespace FaSTR.Model.AnalysedProfile
{
    public class DataPointSet
    {
        public int ColourId { get; set; }
        public int[] DataPoints { get; set; }
    }
}
