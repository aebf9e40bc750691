/*
 * Runs the built HidFileExtract.dll as a child process on ABIF files built by Abif, then reads the
 * XML it writes back into a File with XmlSerializer. The tests check the extracted details, the
 * dye channels, the usage message and the refusal of other file names. One test calls ABIFile
 * directly to check that a data offset past the end of the file is rejected.
 */
using FaSTR.Business.Interfaces;
using FaSTR.Business.Scoring;
using FaSTR.Data.Configuration;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Xunit;
using static HidFileExtract.Tests.Abif;
using File = FaSTR.Model.AnalysedProfile.File;
using FileOptions = FaSTR.Business.Scoring.FileOptions;

namespace HidFileExtract.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test writes into its own temporary
        /// directory.
        /// </summary>
        private readonly string _dir = Directory.CreateTempSubdirectory().FullName;
        private string Xml => Path.Combine(_dir, "out.xml");

        private string Save(string name, byte[] content)
        {
            var path = Path.Combine(_dir, name);
            System.IO.File.WriteAllBytes(path, content);
            return path;
        }

        // Runs the built program with stdin redirected, so its closing ReadKey throws instead of waiting.
        private static string Run(params string[] args)
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            // The DLL is expected next to the test assembly; ArgumentList passes each argument
            // unsplit, so paths with spaces survive.
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "HidFileExtract.dll"));
            foreach (var arg in args)
                start.ArgumentList.Add(arg);
            using var process = Process.Start(start);
            // Stderr is drained in the background so the child cannot block on a full pipe while
            // stdout is being read to its end.
            _ = process.StandardError.ReadToEndAsync();
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }

        private (string Output, File File) Extract(string name, byte[] content)
        {
            // The XML is read only after Run has waited for the process to exit.
            var output = Run("--in", Save(name, content), "--out", Xml);
            using var stream = System.IO.File.OpenRead(Xml);
            return (output, (File)new XmlSerializer(typeof(File)).Deserialize(stream));
        }

        [Fact]
        public void ExtractsFsaDetailsAndDyeChannels()
        {
            var entries = new List<(string, int, short, short, byte[])>
            {
                ("SpNm", 1, 18, 1, P("sample_07")),
                ("TUBE", 1, 18, 1, P("b3")),
                ("SMPL", 1, 18, 1, P("pos ctrl")),
                ("NLNE", 1, 4, 2, Short(24)),
                ("PSZE", 1, 5, 4, Long(96)),
                ("UDEF", 1, 19, 1, C("case-9")),
                ("STYP", 1, 19, 1, C("Negative Control")),
                ("DATA", 5, 4, 2, Short(5, 5, 5)),
            };
            // Each channel starts with its own tag, so its set can be identified. Short(106,
            // 0xFFFF, 300) gives 00 6A FF FF 01 2C, which reads back as 106, -1, 300.
            foreach (var tag in new[] { 1, 2, 3, 4, 105, 106 })
                entries.Add(("DATA", tag, 4, 2, Short(tag, 0xFFFF, 300)));

            var (output, file) = Extract("run.fsa", Write(0, entries.ToArray()));

            Assert.Contains("Output To \"" + Xml + "\"", output);
            // The expected text values are upper-cased versions of the values written.
            Assert.Equal("SAMPLE_07", file.SampleNumber);
            Assert.Equal("B3", file.Position);
            Assert.Equal("POS CTRL", file.ControlName);
            Assert.Equal(24, file.TotalCapillaries);
            Assert.Equal(96, file.PlateSize);
            Assert.Equal("CASE-9", file.CaseNumber);
            // The expected FileType is 4 for the sample type "Negative Control".
            Assert.Equal(4, file.FileType);
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, file.DataPointSets.Select(d => d.ColourId));
            Assert.Equal(new[] { 106, -1, 300 }, file.DataPointSets.Last().DataPoints);
        }

        [Fact]
        public void ExtractsHidDataFoundByItsTagAndTypesLaddersByName()
        {
            // The DATA entry is hidden before the header's directory offset, so the test expects
            // it to be found anyway.
            var content = Write(1,
                ("DATA", 1, 4, 2, Short(1, 2, 3)),
                ("SpNm", 1, 18, 1, P("ladder_1")),
                ("STYP", 1, 19, 1, C("Sample")));

            var (_, file) = Extract("run.hid", content);

            // The expected FileType is 2 because the sample name starts with "ladder", even though
            // the sample type says "Sample".
            Assert.Equal(2, file.FileType);
            Assert.Equal(new[] { 1, 2, 3 }, file.DataPointSets.Single().DataPoints);
        }

        [Fact]
        public void PrintsUsageWithoutOut()
        {
            // Without --out, the program prints usage instead of extracting.
            Assert.Contains("Usage: HidFileExtract --in input.hid --out output.xml", Run("--in", "run.fsa"));
        }

        [Theory]
        [InlineData("run.txt")]
        [InlineData("._run.fsa")]
        public void RefusesOtherFilesSilently(string name)
        {
            var input = Save(name, Write(0, ("SpNm", 1, 18, 1, P("sample_07"))));

            Assert.Equal("", Run("--in", input, "--out", Xml));
            Assert.False(System.IO.File.Exists(Xml));
        }

        [Fact]
        public void DataPastTheEndOfTheFileIsRefused()
        {
            var content = Write(0, ("DATA", 1, 4, 2, Short(1, 2, 3)));
            // ^8 is the high byte of the last record's data offset, so 00 00 00 80 (128) becomes
            // 0x7F000080, far beyond the file length.
            content[^8] = 0x7F;
            var input = Save("run.fsa", content);
            // The reader is used on its own with default options, without starting the program.
            IRawDataReader reader = new ABIFile(new FileOptions());

            Assert.Throws<InvalidDataException>(() => reader.ReadDataPoints(new File { FileFullPath = input },
                new List<ProfileKitTypeColour> { new ProfileKitTypeColour { Name = "Blue", ColourId = 1 } }));
        }
    }
}
