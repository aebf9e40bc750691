/*
 * A height for one colour, with a TypeId, added by Graph.AddThreshold.
 */
namespace FaSTR.Model
{
   public class Threshold
    {
        public int Height { get; set; }
        public int ColourId { get; set; }
        public int TypeId { get; set; }
    }
}
