/*
 * A colour entry for a kit: ColourId, name, FileIndex, standard and active flags, and default and
 * display strings.
 */
namespace FaSTR.Model.ViewModel
{
    public class KitColour
    {
        public int ColourId { get; set; }
        public string Name { get; set; }
        public int FileIndex { get; set; }
        public bool IsStandard { get; set; }
        public bool IsActive { get; set; }
        public string DefaultValue { get; set; }
        public string DisplayValue { get; set; }
    }
}
