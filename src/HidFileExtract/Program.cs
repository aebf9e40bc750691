/*
 * Command-line tool that reads the one input file named by --in and writes a File object built
 * from it as XML to the path named by --out. Main checks the arguments and builds in-memory tables
 * for file types, name patterns and colours. It then checks the input name and extension and
 * passes one File object through ReadFileInfo and then ReadDataPoints before serializing it. Both
 * readers get FileOptions over the same two lists. Because File is aliased to the model class,
 * disk operations spell out System.IO.File.
 */
using CLIMapper;
using FaSTR.Business.Interfaces;
using FaSTR.Business.Scoring;
using FaSTR.Data.Configuration;
using FaSTR.Model.AnalysedProfile;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using File = FaSTR.Model.AnalysedProfile.File;
using FileOptions = FaSTR.Business.Scoring.FileOptions;

namespace HidFileExtract
{
    class Program
    {
        /// <summary>
        /// Runs once per invocation. It returns without writing anything when an argument is
        /// missing or the input name fails the check below.
        /// </summary>
        static void Main(string[] args)
        {
            // options is used as a keyed collection; only the "in" and "out" keys are read, and
            // any other keys are ignored.
            var options = Mapper.Map(args, "--");

            // Both keys are required. If either is missing, Main prints usage, waits for a key
            // press and returns, so nothing is read or written.
            if (!options.Keys.Contains("in") || !options.ContainsKey("out"))
            {
                Console.WriteLine("PELNERIX Hid File Extractor");
                Console.WriteLine("======================");
                Console.WriteLine("\nUsage: HidFileExtract --in input.hid --out output.xml\n\n");
                Console.WriteLine("Press Any Key...");
                Console.ReadKey();
                return;
            }

            // If a mapped value is null, ToString throws here.
            var inFile = options["in"].ToString();
            var outFile = options["out"].ToString();

            // File types with ids 0 to 4; these are the only types the readers receive through
            // FileOptions.
            var fileTypes = new List<FileType> {
                new FileType
                {
                    FileTypeId = 0,
                    Name = "Unknown",
                    FileTypeText = "Unknown",
                    IsActive = true
                },
                new FileType
                {
                    FileTypeId = 1,
                    Name = "Sample",
                    FileTypeText = "Sample",
                    IsActive = true
                },
                new FileType
                {
                    FileTypeId = 2,
                    Name = "Ladder",
                    FileTypeText = "Ladder",
                    IsActive = true
                },
                new FileType
                {
                    FileTypeId = 3,
                    Name = "PositiveControl",
                    FileTypeText = "Positive Control",
                    IsActive = true
                },
                new FileType
                {
                    FileTypeId = 4,
                    Name = "NegativeControl",
                    FileTypeText = "Negative Control",
                    IsActive = true
                }
                };

            // Two name fragments, both mapped to FileTypeId 2 (Ladder); no other type gets a name
            // entry here.
            var fileTypeFileNames = new List<FileTypeFileName>
                {
                    new FileTypeFileName
                    {
                        // These ids are fixed literals, unlike the colour ids below, which change
                        // on every run.
                        FileTypeFileNameId = new Guid("A22B547E-64DC-461F-A97A-4189C15FD017"),
                        FileName = "LADDER",
                        FileTypeId = 2
                    },
                    new FileTypeFileName
                    {
                        FileTypeFileNameId = new Guid("2D74CA0A-047B-4090-857C-6369F7345D72"),
                        FileName = "_AL",
                        FileTypeId = 2
                    }

                };

            // Six colours for ProfileKitTypeId 9. FileIndex runs 1 to 4 for the first four, then
            // 105 and 106, passed as they stand. This list reaches only ReadDataPoints, not
            // ReadFileInfo.
            var colours = new List<ProfileKitTypeColour>
                {
                    new ProfileKitTypeColour
                    {
                        // Guid.NewGuid gives each colour a new id on each run, so these ids differ
                        // between outputs.
                        ProfileKitTypeColourId = Guid.NewGuid(),
                        ProfileKitTypeId = 9,
                        ColourId =  1,
                        Name = "Blue",
                        Description = "Blue",
                        FileIndex = 1,
                        IsStandardColour = false,
                        IsActive = true
                    },

                    new ProfileKitTypeColour
                    {
                        ProfileKitTypeColourId = Guid.NewGuid(),
                        ProfileKitTypeId =9,
                        ColourId = 2,
                        Name = "Green",
                        Description = "Green",
                        FileIndex = 2,
                        IsStandardColour = false,
                        IsActive = true
                    },

                    new ProfileKitTypeColour
                    {
                        ProfileKitTypeColourId = Guid.NewGuid(),
                        ProfileKitTypeId = 9,
                        ColourId = 3,
                        Name = "Yellow",
                        Description = "Yellow",
                        FileIndex = 3,
                        IsStandardColour = false,
                        IsActive = true
                    },
                    new ProfileKitTypeColour
                    {
                        ProfileKitTypeColourId = Guid.NewGuid(),
                        ProfileKitTypeId = 9,
                        ColourId = 4,
                        Name = "Red",
                        Description = "Red",
                        FileIndex = 4,
                        IsStandardColour = false,
                        IsActive = true
                    },
                    new ProfileKitTypeColour
                    {
                        ProfileKitTypeColourId = Guid.NewGuid(),
                        ProfileKitTypeId = 9,
                        ColourId = 5,
                        Name = "Orange",
                        Description = "Orange",
                        FileIndex = 105,
                        IsStandardColour = false,
                        IsActive = true
                    },
                    new ProfileKitTypeColour
                    {
                        ProfileKitTypeColourId = Guid.NewGuid(),
                        ProfileKitTypeId = 9,
                        ColourId = 6,
                        Name = "Purple",
                        Description = "Purple",
                        FileIndex = 106,
                        IsStandardColour = false,
                        IsActive = true
                    }
                };

            // This reader is used only for ReadFileInfo. A second ABIFile with equal options is
            // created later for the data points.
            var fileInfoReader = new ABIFile(new FileOptions
            {
                FileTypes = fileTypes,
                FileTypeFileNames = fileTypeFileNames
            });

            // Starts empty; the name, path and id are set on it before ReadFileInfo receives it.
            var fileObject = new File();

            var fileInfo = new FileInfo(inFile);

            // Rejects names starting with "._", names without a dot, and any extension other than
            // ".fsa" or ".hid". The comparison is case-sensitive, so "run1.HID" fails, and the
            // program then ends with no message and no output.
            var isValidFile = (
                (!fileInfo.Name.StartsWith("._")) &&
                (fileInfo.Name.Contains(".")) &&
                (fileInfo.Extension == ".fsa" || fileInfo.Extension == ".hid")
                );

            if (isValidFile)
            {
                fileObject.Filename = fileInfo.Name;
                fileObject.FileFullPath = inFile;
                // A new FileID on every run, so two runs on the same input give different ids.
                fileObject.FileID = Guid.NewGuid();
                // The returned object replaces fileObject, and that returned object is what goes
                // on to ReadDataPoints and the serializer.
                fileObject = fileInfoReader.ReadFileInfo(inFile, fileObject);

                // Declared as IRawDataReader, so only that interface's ReadDataPoints is reached;
                // it gets the same two option lists as the first reader.
                IRawDataReader rdr = new ABIFile(new FileOptions
                {
                    FileTypes = fileTypes,
                    FileTypeFileNames = fileTypeFileNames
                });
                // No result is kept from this call; what gets written is fileObject as it stands
                // afterwards.
                rdr.ReadDataPoints(fileObject, colours);

                // XmlSerializer writes the public properties of the File graph, such as Graph,
                // Peaks, DataPointSets and Size, when they are set.
                var xmlSerializer = new XmlSerializer(typeof(File));
                // An existing output is deleted first because OpenWrite does not truncate;
                // otherwise shorter XML written over a longer old file would leave the old
                // trailing bytes behind.
                if (System.IO.File.Exists(outFile))
                {
                    System.IO.File.Delete(outFile);
                }

                // The inner using disposes the XmlWriter before the outer one disposes the
                // StreamWriter and closes the file.
                using (var fileStreamWriter = new StreamWriter(System.IO.File.OpenWrite(outFile)))
                {
                    using (var xmlWriter = System.Xml.XmlWriter.Create(fileStreamWriter))
                    {
                        xmlSerializer.Serialize(xmlWriter, fileObject);
                        fileStreamWriter.Flush();
                    }
                }

                // Prints both paths, then waits for a key press, as the usage branch does.
                Console.WriteLine("Input File \"{0}\" Output To \"{1}\"\n\n", inFile, outFile);
                Console.WriteLine("Press Any Key...");
                Console.ReadKey();
            }
        }
    }
}
