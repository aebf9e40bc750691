/*
 * Links a FileName string to a FileTypeId; Program supplies two such entries, both for type 2.
 */
using System;

namespace FaSTR.Data.Configuration
{
    public class FileTypeFileName
    {
        public Guid FileTypeFileNameId { get; set; }
        public string FileName { get; set; }
        public int FileTypeId { get; set; }
    }
}
