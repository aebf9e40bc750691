/*
 * Carries the file-type list and the file-name-to-type list that Program hands to each ABIFile
 * reader it creates.
 */
using FaSTR.Data.Configuration;
using System.Collections.Generic;

namespace FaSTR.Business.Scoring
{
    public class FileOptions
    {
        public List<FileType> FileTypes { get; set; }
        public List<FileTypeFileName> FileTypeFileNames { get; set; }
    }
}
