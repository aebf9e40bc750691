/*
 * One file type: a numeric id, an internal name, display text and an active flag.
 */
namespace FaSTR.Data.Configuration
{
    public class FileType
    {
        public int FileTypeId { get; set; }
        public string Name { get; set; }
        public string FileTypeText { get; set; }
        public bool IsActive { get; set; }
    }
}
