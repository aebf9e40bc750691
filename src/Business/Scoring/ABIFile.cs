/*
 * Parses a big-endian binary file made of a 407-byte header and a directory of 28-byte entries,
 * each naming a tag, a type code, sizes and either inline data or the offset of its data.
 * ReadFileInfo walks the directory to fill sample metadata on a File model: position, capillary
 * count, plate size, sample number and name, type and case number. ReadDataPoints decodes DATA
 * entries into signed 16-bit trace points for the requested dye colours. Both methods open the
 * file through one shared BinaryReader field, read entries in sequence, and seek back to the next
 * entry after each one because the string and data helpers move the stream elsewhere. The reader
 * is disposed in a finally block. For .hid files, ReadDataPoints finds the directory by scanning
 * for the first DATA bytes and does not use the header's record count as a limit.
 */
using FaSTR.Business.Interfaces;
using FaSTR.Data.Configuration;
using FaSTR.Model.AnalysedProfile;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using File = FaSTR.Model.AnalysedProfile.File;



namespace FaSTR.Business.Scoring
{

    /// <summary>
    /// Construct it with the FileOptions that ReadFileInfo matches sample types and file names
    /// against. Then call ReadFileInfo or the interface's ReadDataPoints; each call opens, reads
    /// and closes the file on its own.
    /// </summary>
    public class ABIFile : IRawDataReader
    {
        /// <summary>
        /// Typed view of the 407-byte header, filled by marshalling the raw bytes. Only Records and
        /// OffsetToFirstRecord are used, and both are overwritten with values decoded from the
        /// big-endian bytes of ABIFileHeaderConvert.
        /// </summary>
        private struct ABIFileHeader
        {
            // 4
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
            public string FileType;
            // 14
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)]
            public byte[] Data;
            // 4
            public int Records;
            // 4
            public int F1;
            // 4
            public int OffsetToFirstRecord;
            // 377
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 377)]
            public byte[] F;
        }

        /// <summary>
        /// Raw byte view of the same 407 bytes, so multi-byte fields can be decoded big-endian. The
        /// record count starts at byte 18 and the directory offset at byte 26 (18 + 4 + 4).
        /// </summary>
        private struct ABIFileHeaderConvert
        {
            // 18
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
            public byte[] F1;
            // 4
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] Records;
            // 4
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] F2;
            // 4
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] OffsetToFirstRecord;
            // 377
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 377)]
            public byte[] F3;
        }

        /// <summary>
        /// Decoded form of one 28-byte directory entry. When RecordLength is above 4, DataRecord
        /// holds the file offset of the entry's data; otherwise it holds the data bytes themselves,
        /// which is how GetStringValue reads it. The read loops set DataName and TagNumber, and
        /// ConvertDataHeader sets the rest.
        /// </summary>
        private struct ABIFileDataHeader
        {
            // 4
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
            public string DataName;
            // 4
            public int TagNumber;

            // 2
            public short DataType;
            // 2 
            public short ElementLength;
            // 4 
            public int NumberOfElements;
            // 4 
            public int RecordLength;
            // 4
            public int DataRecord;
            // 4 
            public int CrypticVariable;
        }

        /// <summary>
        /// The same 28-byte entry as raw bytes in file order, marshalled straight from the buffer.
        /// The inline DataRecord bytes stay available to the Process methods after decoding.
        /// </summary>
        private struct ABIFileDataHeaderConvert
        {
            // 4
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] DataName;
            // 4
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] TagNumber;
            // 2
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] DataType;
            // 2 
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] ElementLength;
            // 4 
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] NumberOfElements;
            // 4 
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] RecordLength;
            // 4
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] DataRecord;
            // 4 
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] CrypticVariable;
        }

        private struct tABIFilePeak
        {
            // 4
            public int Scan;
            // 2
            public short Height;

            // 4
            public int Area;
            // 4
            public float Size;
        }

        private struct tABIFilePeakConvert
        {
            // 4
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] Scan;
            // 2
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] Height;
            // 12
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
            public byte[] F1;
            // 4
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] Area;
            // 4
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] F2;
            // 4
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] Size;
            // 66
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 66)]
            public byte[] F3;
        }

        private struct tLong
        {
            private Int32 Data;
        }

        private struct tByteInteger
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            private byte[] Data;
        }

        private struct tABIGelImageFileHeaderConvert
        {
            public byte RecordType;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public byte[] F1;
            public byte FieldType;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public byte[] F2;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 390)]
            public byte[] F3;
        }

        private struct tABIGelImageFileScanLine
        {
            public byte FilterNumber;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2 * 97)]
            public Int32[] Data;
        }

        private struct tABIGelImageFileScanLineConvert2
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2 * 97)]
            public byte[] Data;
        }

        private struct tABIGelImagePhotometricData
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] RecordType;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public byte[] F1;
            public byte FilterNumber;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public byte[] F2;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2 * 97)]
            public tByteInteger[] Data;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] CheckSum;
        }

        /// <summary>
        /// Type codes, compared as shorts with an entry's DataType, that decide how its value is
        /// decoded.
        /// </summary>
        private enum ABIDataTypeEnum
        {
            dtByte = 1,
            dtChar = 2,
            dtWord = 3,
            dtInteger = 4,
            dtLong = 5,
            dtFloat = 7,
            dtDouble = 7,
            dtDate = 10,
            dtTime = 11,
            dtBoolean = 13,
            dtPString = 18,
            dtCString = 19
        }

        /// <summary>
        /// Supplies the FileTypes and FileTypeFileNames lists that ReadFileInfo uses to set
        /// File.FileType.
        /// </summary>
        private FileOptions _options;
        /// <summary>
        /// Reader shared by every helper that seeks or reads. It is only valid between OpenFile and
        /// CloseFile inside a public read method, so one instance handles one file at a time.
        /// </summary>
        private BinaryReader _fileStream = null;

        /// <summary>
        /// Stores the options; no file is opened until a read method runs.
        /// </summary>
        public ABIFile(FileOptions options)
        {
            _options = options;
        }

        static private void ReverseABIDataHeaderConvertBytes(ABIFile.ABIFileDataHeaderConvert header)
        {
        }

        /// <summary>
        /// Decodes two big-endian bytes as a signed 16-bit value, with the cast to short supplying
        /// the sign: {0x00, 0x0C} gives 12 and {0xFF, 0xFE} gives -2. Only the first two bytes are
        /// read, so the four-byte inline DataRecord array can be passed directly.
        /// </summary>
        static private short ConvertBytesToShort(byte[] bytes)
        {
            return (short)(((((bytes[0] << 8) | bytes[1]) << 16) >> 16));
        }

        /// <summary>
        /// Decodes the first four bytes as a big-endian signed 32-bit value; for example {0x00,
        /// 0x00, 0x01, 0x2C} gives 300. Every count, offset and length in the file is read this
        /// way.
        /// </summary>
        static private int ConvertBytesToLong(byte[] bytes)
        {
            return bytes[0] << 24 | bytes[1] << 16 | bytes[2] << 8 | bytes[3];
        }

        /// <summary>
        /// Decodes a length-prefixed string in which byte 0 is the length and the characters
        /// follow. For example, {3, 'A', 'B', 'C', 0} gives ABC.
        /// </summary>
        static private string ConvertBytesToPStr(byte[] bytes)
        {
            StringBuilder value = new StringBuilder();
            int l = bytes[0];
            // Stops at the stated length, at the end of the array or at the first zero byte,
            // whichever comes first, so a length byte larger than the buffer cannot read past it.
            for (int ctr = 1; ctr <= l && ctr < bytes.Length; ctr++)
            {
                if (bytes[ctr] == 0)
                    break;
                value.Append(Convert.ToChar(bytes[ctr]));
            }
            return value.ToString();
        }

        /// <summary>
        /// Decodes a zero-terminated string. With no zero byte the whole array is used, and an
        /// array starting with zero gives an empty string.
        /// </summary>
        static private string ConvertBytesToStr(byte[] bytes)
        {
            StringBuilder value = new StringBuilder();
            foreach (byte b in bytes)
            {
                if (b == 0)
                    break;
                value.Append(Convert.ToChar(b));
            }
            return value.ToString();
        }

        /// <summary>
        /// Splits a value into little-endian bytes, the reverse of the order ConvertBytesToLong
        /// reads, so result[3] is the first byte as stored in the file.
        /// </summary>
        static private byte[] ConvertLongToBytes(int value)
        {
            byte[] result = new byte[4];
            result[0] = (byte)(value & 0xFF);
            result[1] = (byte)((value >> 8) & 0xFF);
            result[2] = (byte)((value >> 16) & 0xFF);
            result[3] = (byte)((value >> 24) & 0xFF);
            return result;
        }

        /// <summary>
        /// Rebuilds a short length-prefixed string whose bytes were stored inline in DataRecord and
        /// have already been decoded as a big-endian int. Any length above 4 returns an empty
        /// string.
        /// </summary>
        static private string ConvertLongToPString(int value, int length)
        {
            StringBuilder value2 = new StringBuilder(4);
            if (length <= 4)
            {
                byte[] bvalues = ConvertLongToBytes(value);
                // The stored first byte, now at index 3, is the string length, and the characters
                // sit at indexes 2, 1 and 0. For example, stored bytes {2, 'A', 'B', 0} give
                // length 2 and the text AB.
                length = bvalues[3];
                for (int i = 0; i < length; i++)
                    value2.Append(Convert.ToChar(bvalues[2 - i]));
            }
            return value2.ToString();
        }

        static Action<byte[]> swap = (v) => v.Reverse().ToArray().CopyTo(v, 0);
        /// <summary>
        /// True when the path ends in .hid in any letter case. ReadDataPoints uses it to locate and
        /// bound the directory differently.
        /// </summary>
        static Func<string, bool> isHID = (filename) => {
            if (filename.ToLower().EndsWith(".hid")) return true;
            return false;
            };

        /// <summary>
        /// Disposes the current reader, which also closes the file. The field keeps the disposed
        /// reader until OpenFile replaces it.
        /// </summary>
        private void CloseFile()
        {
            if (_fileStream != null)
                _fileStream.Dispose();
        }

        /// <summary>
        /// Checks that length bytes starting at offset lie inside the file, and rejects negative
        /// offsets or lengths before the stream is used.
        /// </summary>
        private bool IsWithinStream(int offset, int length)
        {
            // The long cast keeps the sum from wrapping: offset 2,000,000,000 plus length
            // 500,000,000 would overflow an int, turn negative and pass the test.
            return offset >= 0 && length >= 0 && (long)offset + length <= _fileStream.BaseStream.Length;
        }

        /// <summary>
        /// Decodes the type, sizes, data field and final field from big-endian bytes and leaves
        /// DataName and TagNumber for the caller to set. The destination is taken by ref so the
        /// caller's copy receives the values.
        /// </summary>
        static private void ConvertDataHeader(ref ABIFileDataHeader destination, ABIFileDataHeaderConvert source)
        {
            // 2
            destination.DataType = ConvertBytesToShort(source.DataType);
            // 2 
            destination.ElementLength = ConvertBytesToShort(source.ElementLength);
            // 4 
            destination.NumberOfElements = ConvertBytesToLong(source.NumberOfElements);
            // 4 
            destination.RecordLength = ConvertBytesToLong(source.RecordLength);
            // 4
            destination.DataRecord = ConvertBytesToLong(source.DataRecord);
            // 4 
            destination.CrypticVariable = ConvertBytesToLong(source.CrypticVariable);
        }

        private long GetLongValue(ref ABIFileDataHeader ABIRecord)
        {
            if (ABIRecord.RecordLength < 4 || !IsWithinStream(ABIRecord.DataRecord, ABIRecord.RecordLength))
                throw new InvalidDataException("Record extends beyond the end of the file.");
            _fileStream.BaseStream.Position = ABIRecord.DataRecord;
            byte[] b = _fileStream.ReadBytes(ABIRecord.RecordLength);
            return ConvertBytesToLong(b);
        }

        /// <summary>
        /// Returns the entry's text, or an empty string when DataRecord is zero or negative. When
        /// the text lives elsewhere in the file the stream position moves, so callers walking the
        /// directory must seek back afterwards.
        /// </summary>
        private string GetStringValue(ABIFileDataHeader ABIRecord)
        {
            string s = "";

            if (ABIRecord.DataRecord > 0)
            {
                // More than 4 bytes means DataRecord is an offset: the bytes there are decoded as
                // a length-prefixed string for that type code and as a zero-terminated string
                // otherwise. Four bytes or fewer are packed inline in DataRecord and unpacked by
                // ConvertLongToPString.
                if (ABIRecord.RecordLength > 4)
                {
                    if (!IsWithinStream(ABIRecord.DataRecord, ABIRecord.RecordLength))
                        throw new InvalidDataException("Record extends beyond the end of the file.");
                    _fileStream.BaseStream.Position = ABIRecord.DataRecord;
                    byte[] b = _fileStream.ReadBytes(ABIRecord.RecordLength);
                    if (ABIRecord.DataType == (short)ABIDataTypeEnum.dtPString)
                        s = ConvertBytesToPStr(b);
                    else
                        s = ConvertBytesToStr(b);
                }
                else
                    s = ConvertLongToPString(ABIRecord.DataRecord, ABIRecord.RecordLength);
            }
            return s;
        }

        /// <summary>
        /// Closes any reader left from a previous call before opening the new file for reading. It
        /// returns true in every case; a missing or locked file surfaces as an exception from
        /// File.OpenRead rather than as false.
        /// </summary>
        private bool OpenFile(string fileName)
        {
            CloseFile();
            _fileStream = new BinaryReader(System.IO.File.OpenRead(fileName));
            return true;
        }

        /// <summary>
        /// Decodes one DATA entry into a DataPointSet on file when its tag matches one of the
        /// colours, replacing any set already held for that colour. Other entries and unmatched
        /// tags leave file untouched.
        /// </summary>
        private void ProcessDataRecord(ABIFileDataHeader ABIRecord, File file, List<ProfileKitTypeColour> colours)
        {
            // read in a data record

            int colourID = 0;

            // Returns early for any other entry name, matching the name the caller routes on.
            if (ABIRecord.DataName != "DATA")
                return;
            int colourTag = 0;
            bool foundTag = false;
            // Maps each colour name, ignoring case, to a DATA tag number and takes the first
            // colour whose tag equals this entry's. A name outside the six listed gets tag 0, so
            // it can only match an entry whose tag number is 0.
            foreach (var colour in colours)
            {
                colourTag = 0;
                switch (colour.Name.ToLower())
                {
                    case "blue":
                        colourTag = 1;
                        break;
                    case "green":
                        colourTag = 2;
                        break;
                    case "yellow":
                        colourTag = 3;
                        break;
                    case "red":
                        colourTag = 4;
                        break;
                    case "orange":
                        colourTag = 105;
                        break;
                    case "purple":
                        colourTag = 106;
                        break;
                }
                if (colourTag == ABIRecord.TagNumber)
                {
                    colourID = colour.ColourId;
                    foundTag = true;
                    break;
                }
            }
            // Entries whose tag matches no requested colour are ignored before any bounds check or
            // read.
            if (!foundTag)
                return;

            // Throws InvalidDataException before anything is read when a count is negative, the
            // data block lies outside the file, or there are more elements than bytes in the
            // block.
            if (ABIRecord.NumberOfElements < 0 || ABIRecord.ElementLength < 0
                || !IsWithinStream(ABIRecord.DataRecord, ABIRecord.RecordLength)
                || ABIRecord.NumberOfElements > ABIRecord.RecordLength)
                throw new InvalidDataException("Record extends beyond the end of the file.");

            // Reads the whole block at once; the check above guarantees these RecordLength bytes
            // are inside the file.
            _fileStream.BaseStream.Position = ABIRecord.DataRecord;
            byte[] b = _fileStream.ReadBytes(ABIRecord.RecordLength);
            // Sized to the declared element count; slots beyond the bytes actually decoded stay 0.
            int[] DataPoints = new int[ABIRecord.NumberOfElements];
            int index = 0;
            int count = 0;
            // Each pass consumes two bytes. The loop ends when index reaches NumberOfElements ×
            // ElementLength, when the array is full, or when fewer than two bytes remain; with 3
            // elements of length 2 the limit is 6, so indexes 0, 2 and 4 are read. The long
            // product keeps that limit from overflowing.
            while ((long)ABIRecord.NumberOfElements * ABIRecord.ElementLength > index
                && count < DataPoints.Length && index + 1 < b.Length)
            {
                // Combines a big-endian byte pair. The left operand reads b[index] before ++index
                // moves to the low byte, and the later index++ moves past it.
                DataPoints[count] = (b[index] << 8) + b[++index];
                // Reinterprets values of 32768 and above as negative 16-bit numbers; for example,
                // bytes 0xFF 0x38 give 65336, which is stored as -200.
                if (DataPoints[count] >= 32768)
                    DataPoints[count] = DataPoints[count] - 65536;
                count++; index++;
            }
            DataPointSet dataPointSet = new DataPointSet() { ColourId = colourID, DataPoints = DataPoints };
            // Creates the list on first use so a File with no sets yet can receive one.
            if (file.DataPointSets == null)
                file.DataPointSets = new List<DataPointSet>();
            // Drops the existing set for this colour before adding the new one, so reading the
            // same tag again keeps one set per colour. Single throws if the list already holds two
            // sets with this ColourId.
            if(file.DataPointSets.Any(d=>d.ColourId==colourID))
               file.DataPointSets.Remove(file.DataPointSets.Where(d => d.ColourId == colourID).Single());
            file.DataPointSets.Add(dataPointSet);

        }

        /// <summary>
        /// Returns the instrument text only for length-prefixed string entries; any other type
        /// gives an empty string.
        /// </summary>
        private string ProcessInstrumentRecord(ABIFileDataHeader ABIRecord)
        {
            string s = "";
            // check instrument type
            if (ABIRecord.DataType == (short)ABIDataTypeEnum.dtPString)
            {
                s = GetStringValue(ABIRecord);
            }
            return s;
        }

        /// <summary>
        /// For integer-typed entries, decodes a small value stored inline in the DataRecord bytes.
        /// Any other type, or an element length other than 1, 2 or 4, returns 0. The method
        /// converts its own copy of the header, so the caller's struct is unchanged.
        /// </summary>
        static private int ProcessLaneRecord(ABIFileDataHeader ABIRecord, ABIFileDataHeaderConvert InputData)
        {
            int Lane = 0;
            ConvertDataHeader(ref ABIRecord, InputData);
            if (ABIRecord.DataType == (short)ABIDataTypeEnum.dtInteger)
            {
                switch (ABIRecord.ElementLength)
                {
                    case 1:
                        // A one-byte value is taken from byte index 1 of the inline field, while
                        // lengths 2 and 4 read from index 0; for example, bytes 00 0C 00 00 with
                        // length 2 give 12.
                        Lane = InputData.DataRecord[1];
                        break;
                    case 2:
                        Lane = ConvertBytesToShort(InputData.DataRecord);
                        break;
                    case 4:
                        Lane = ConvertBytesToLong(InputData.DataRecord);
                        break;
                }
            }
            return Lane;
        }

        /// <summary>
        /// Uses the same inline decoding as ProcessLaneRecord but accepts only the long type code;
        /// anything else yields 0.
        /// </summary>
        private int ProcessPlateSizeRecord(ABIFileDataHeader ABIRecord, ABIFileDataHeaderConvert InputData)
        {
            int PSize = 0;
            ConvertDataHeader(ref ABIRecord, InputData);
            if (ABIRecord.DataType == (short)ABIDataTypeEnum.dtLong)
            {
                switch (ABIRecord.ElementLength)
                {
                    case 1:
                        PSize = InputData.DataRecord[1];
                        break;

                    case 2:
                        PSize = ConvertBytesToShort(InputData.DataRecord);
                        break;

                    case 4:
                        PSize = ConvertBytesToLong(InputData.DataRecord);
                        break;
                }
            }
            return PSize;
        }

        /// <summary>
        /// Returns the length-prefixed sample name in upper case, or an empty string for other
        /// types.
        /// </summary>
        private string ProcessSampleNameRecord(ABIFileDataHeader ABIRecord)
        {
            string s = "";
            if (ABIRecord.DataType == (short)ABIDataTypeEnum.dtPString)
            {
                s = GetStringValue(ABIRecord).ToUpper();
            }
            return s;
        }

        /// <summary>
        /// Applies the same rule as ProcessSampleNameRecord to the sample number entry.
        /// </summary>
        private string ProcessSampleNumberRecord(ABIFileDataHeader ABIRecord)
        {
            string s = "";
            if (ABIRecord.DataType == (short)ABIDataTypeEnum.dtPString)
            {
                s = GetStringValue(ABIRecord).ToUpper();
            }
            return s;
        }

        /// <summary>
        /// Reads the sample type whatever its type code. Fewer than 5 elements are taken as a
        /// zero-terminated string from the inline DataRecord bytes; longer ones are read through
        /// GetStringValue.
        /// </summary>
        private string ProcessSampleTypeRecord(ABIFileDataHeader ABIRecord, ABIFileDataHeaderConvert InputData)
        {
            string s = "";
            if (ABIRecord.NumberOfElements < 5)
            {
                s = ConvertBytesToStr(InputData.DataRecord);
            }
            else
            {
                s = GetStringValue(ABIRecord);
            }
            return s;
        }

        private void ProcessUknownRecord(ABIFileDataHeader ABIRecord, ABIFileDataHeaderConvert InputData)
        {
            ConvertDataHeader(ref ABIRecord, InputData);
            switch (ABIRecord.DataType)
            {
                case (short)ABIDataTypeEnum.dtPString:
                    if (ABIRecord.NumberOfElements < 5)
                        Console.WriteLine(ABIRecord.DataName + " = " + ConvertBytesToPStr(InputData.DataRecord));
                    else
                        Console.WriteLine(ABIRecord.DataName + " = " + GetStringValue(ABIRecord));
                    break;

                case (short)ABIDataTypeEnum.dtCString:
                    if (ABIRecord.NumberOfElements < 5)
                        Console.WriteLine(ABIRecord.DataName + " = " + ConvertBytesToStr(InputData.DataRecord));
                    else
                        Console.WriteLine(ABIRecord.DataName + " = " + GetStringValue(ABIRecord));
                    break;

                case (short)ABIDataTypeEnum.dtByte:
                case (short)ABIDataTypeEnum.dtWord:
                case (short)ABIDataTypeEnum.dtInteger:
                case (short)ABIDataTypeEnum.dtLong:
                    switch (ABIRecord.ElementLength)
                    {
                        case 1:
                            Console.WriteLine(ABIRecord.DataName + " = " + InputData.DataRecord[1].ToString());
                            break;

                        case 2:
                            Console.WriteLine(ABIRecord.DataName + " = " + ConvertBytesToShort(InputData.DataRecord).ToString());
                            break;

                        case 4:
                            Console.WriteLine(ABIRecord.DataName + " = " + ConvertBytesToLong(InputData.DataRecord).ToString());
                            break;
                    }
                    break;

                case (short)ABIDataTypeEnum.dtChar:
                    Console.WriteLine(ABIRecord.DataName + " = " + Convert.ToChar(InputData.DataRecord[1]).ToString());
                    break;

                case (short)ABIDataTypeEnum.dtDate:
                    Console.WriteLine(ABIRecord.DataName + " = " + ConvertBytesToLong(InputData.DataRecord).ToString());
                    break;

                case (short)ABIDataTypeEnum.dtFloat:
                    Console.WriteLine(ABIRecord.DataName + " =  Float");
                    break;

                case (short)ABIDataTypeEnum.dtTime:
                    Console.WriteLine(ABIRecord.DataName + " = " + ConvertBytesToLong(InputData.DataRecord).ToString());
                    break;

                default:
                    Console.WriteLine(ABIRecord.DataName + " UNKNOWN TYPE = " + ABIRecord.DataType.ToString());
                    break;
            }
            return;
        }

        /// <summary>
        /// Returns the length-prefixed well name in upper case, or an empty string for other types;
        /// ReadFileInfo stores it as File.Position.
        /// </summary>
        private string ProcessWellRecord(ABIFileDataHeader ABIRecord)
        {
            string s = "";
            if (ABIRecord.DataType == (short)ABIDataTypeEnum.dtPString)
            {
                s = GetStringValue(ABIRecord).ToUpper();
            }
            return s;
        }

        static int GetPositionFromWell(string well)
        {
            string letter = well.Substring(0, 1).ToUpper();
            string num = well.Substring(1, well.Length - 1);
            int position;
            if (Int32.TryParse(num, out position))
            {
                int start;
                switch (letter)
                {
                    case "A":
                        start = 0;
                        break;
                    case "B":
                        start = 2;
                        break;
                    case "C":
                        start = 4;
                        break;
                    case "D":
                        start = 6;
                        break;
                    case "E":
                        start = 8;
                        break;
                    case "F":
                        start = 10;
                        break;
                    case "G":
                        start = 12;
                        break;
                    case "H":
                        start = 14;
                        break;
                    default:
                        start = Int32.MaxValue;
                        break;
                }
                position = start + (16 * ((position - 1) / 2));
                if (position % 2 == 0)
                {
                    position += 2;
                } 
                else
                {
                    position += 1;
                }
            }
            return position;
        }

       

        /// <summary>
        /// Fills file's metadata from the directory and returns the same instance. The entry name
        /// selects the field to set; names with no case are skipped, and fields whose entry is
        /// absent keep their incoming values.
        /// </summary>
        public File ReadFileInfo(string filename, File file)
        {
            ABIFileHeaderConvert ABIHeader = new ABIFileHeaderConvert();
            ABIFileHeader ABIHeaderConverted = new ABIFileHeader();
            ABIFileDataHeaderConvert ABIRecord = new ABIFileDataHeaderConvert();
            ABIFileDataHeader ABIRecordConverted = new ABIFileDataHeader();
            byte[] b;
            if (OpenFile(filename))
            {
                try
                {
                    _fileStream.BaseStream.Position = 0;
                    // The header is always read from offset 0 as 407 bytes, the size of both
                    // header structs.
                    b = _fileStream.ReadBytes(407);
                    // Pins the buffer so its address stays fixed while both struct views are
                    // marshalled from it; the handle is freed straight afterwards.
                    GCHandle pinnedPacket = GCHandle.Alloc(b, GCHandleType.Pinned);
                    ABIHeader = (ABIFileHeaderConvert)Marshal.PtrToStructure(pinnedPacket.AddrOfPinnedObject(), typeof(ABIFileHeaderConvert));
                    ABIHeaderConverted = (ABIFileHeader)Marshal.PtrToStructure(pinnedPacket.AddrOfPinnedObject(), typeof(ABIFileHeader));
                    pinnedPacket.Free();
                    // Marshalled ints follow the machine's byte order, so the count and offset are
                    // decoded again as big-endian from the byte view.
                    ABIHeaderConverted.Records = ConvertBytesToLong(ABIHeader.Records);
                    ABIHeaderConverted.OffsetToFirstRecord = ConvertBytesToLong(ABIHeader.OffsetToFirstRecord);
                    int StartPos = ABIHeaderConverted.OffsetToFirstRecord;
                    _fileStream.BaseStream.Position = StartPos;
                    // Reads one 28-byte entry per pass while a whole entry remains in the file and
                    // fewer than Records entries have been read. With offset 1000 and Records 3 it
                    // reads at 1000, 1028 and 1056 and stops at 1084. The 28L product is computed
                    // as long so it cannot overflow.
                    while (_fileStream.BaseStream.Position + 28 <= _fileStream.BaseStream.Length
                        && StartPos < ABIHeaderConverted.OffsetToFirstRecord + 28L * ABIHeaderConverted.Records)
                    {
                        b = _fileStream.ReadBytes(28);
                        GCHandle pinnedPacket2 = GCHandle.Alloc(b, GCHandleType.Pinned);
                        ABIRecord = (ABIFileDataHeaderConvert)Marshal.PtrToStructure(pinnedPacket2.AddrOfPinnedObject(), typeof(ABIFileDataHeaderConvert));
                        pinnedPacket2.Free();
                        // Only the name and tag are decoded here. ABIRecordConverted is reused, so
                        // its other fields hold the previous entry's values until a case calls
                        // ConvertDataHeader.
                        ABIRecordConverted.DataName = ConvertBytesToStr(ABIRecord.DataName);
                        ABIRecordConverted.TagNumber = ConvertBytesToLong(ABIRecord.TagNumber);
                        switch (ABIRecordConverted.DataName)
                        {
                            case "LANE":
                                // LANE sets the position only when none is present yet, while TUBE
                                // always overwrites it. A TUBE well name therefore wins whichever
                                // entry comes first, unless TUBE yields an empty string.
                                if (String.IsNullOrEmpty(file.Position))
                                    file.Position = ProcessLaneRecord(ABIRecordConverted, ABIRecord).ToString();
                                break;

                            case "MCHN":
                                ConvertDataHeader(ref ABIRecordConverted, ABIRecord);
                                ProcessInstrumentRecord(ABIRecordConverted);
                                break;

                            case "NLNE":
                                // NLNE uses the same inline integer decoding as LANE and sets
                                // TotalCapillaries.
                                file.TotalCapillaries = ProcessLaneRecord(ABIRecordConverted, ABIRecord);
                                break;

                            case "PSZE":
                                // Plate size comes from the inline bytes and is 0 unless the entry
                                // uses the long type code.
                                file.PlateSize = ProcessPlateSizeRecord(ABIRecordConverted, ABIRecord);
                                break;

                            case "SpNm":
                                ConvertDataHeader(ref ABIRecordConverted, ABIRecord);
                                file.SampleNumber = ProcessSampleNumberRecord(ABIRecordConverted);
                                break;

                            case "SMPL":
                                ConvertDataHeader(ref ABIRecordConverted, ABIRecord);
                                // The SMPL sample name is stored in ControlName.
                                file.ControlName = ProcessSampleNameRecord(ABIRecordConverted);
                                break;

                            case "STYP":
                                ConvertDataHeader(ref ABIRecordConverted, ABIRecord);
                                // Matches the sample type against the configured FileTypeText
                                // values, ignoring case. No match leaves FileType unchanged, and
                                // SingleOrDefault throws if two configured types share the text
                                // when case is ignored.
                                var sampleType = ProcessSampleTypeRecord(ABIRecordConverted, ABIRecord).ToLower();
                                FileType fileType = _options.FileTypes.SingleOrDefault(ft => ft.FileTypeText.ToLower() == sampleType.ToLower());

                                if (fileType != null)
                                {
                                    file.FileType = fileType.FileTypeId;
                                }
                                break;

                            case "TUBE":
                                ConvertDataHeader(ref ABIRecordConverted, ABIRecord);
                                // Always replaces Position, even with an empty string when the
                                // entry is not a length-prefixed string.
                                file.Position = ProcessWellRecord(ABIRecordConverted);
                                break;

                            case "UDEF":
                                ConvertDataHeader(ref ABIRecordConverted, ABIRecord);
                                // Accepts only zero-terminated strings for UDEF. Short ones come
                                // inline from the DataRecord bytes and longer ones through
                                // GetStringValue; the result is stored in upper case as
                                // CaseNumber.
                                if (ABIRecordConverted.DataType == (short)ABIDataTypeEnum.dtCString)
                                {
                                    string s;
                                    if (ABIRecordConverted.NumberOfElements < 5)
                                        s = ConvertBytesToStr(ABIRecord.DataRecord);
                                    else
                                        s = GetStringValue(ABIRecordConverted);
                                    file.CaseNumber = s.ToUpper();
                                }
                                break;
                        }
                        // Moves to the next entry and seeks back to it, because GetStringValue may
                        // have left the stream at the end of a data block elsewhere in the file.
                        StartPos += 28;
                        if (_fileStream.BaseStream.Position != StartPos)
                        {
                            _fileStream.BaseStream.Position = StartPos;
                        }
                    }
                    // After the directory, configured file names override any type set from STYP.
                    // Each name found in the upper-cased sample number or path assigns its
                    // FileTypeId, so the last match in the list wins. Names are compared as
                    // configured, against upper-case text.
                    foreach (FileTypeFileName name in _options.FileTypeFileNames)
                    {
                        if (file.SampleNumber.ToUpper().Contains(name.FileName)  || filename.ToUpper().Contains(name.FileName))
                        {
                            file.FileType = name.FileTypeId;
                        }
                    }
                }
                finally
                {
                    // Closes the file even when parsing throws, for example with an
                    // InvalidDataException from a bad entry.
                    CloseFile();
                }

            }
            return file;
        }

        /// <summary>
        /// Scans the file from the start, one byte at a time, for the ASCII bytes DATA. Returns the
        /// offset of the first match, or -1 if there is none, and restores the stream position so
        /// the caller's place is kept.
        /// </summary>
        private int getHIDOffset()
        {
            int Offset = -1;
            int fsp = (int)_fileStream.BaseStream.Position;
            byte[] tag = Encoding.UTF8.GetBytes("DATA");
            _fileStream.BaseStream.Position = 0;
            bool found = false;
            // Candidate start offsets run from 0 to Length - 5.
            while(!found && _fileStream.BaseStream.Position < _fileStream.BaseStream.Length - 4)
            {
                int position = (int)_fileStream.BaseStream.Position;
                byte[] part = _fileStream.ReadBytes(4);
                //checking for 'DATA'
                if (found = part.SequenceEqual(tag)) Offset = position;
                else
                {
                    // On a miss the four-byte read is undone and the scan moves on by one byte, so
                    // overlapping matches are not skipped.
                    position++;
                    _fileStream.BaseStream.Position = position;
                } 

            }
            _fileStream.BaseStream.Position = fsp;
            return Offset;
        }

        /// <summary>
        /// Explicit interface implementation, reachable only through an IRawDataReader reference.
        /// Opens file.FileFullPath, walks the directory and passes each DATA entry to
        /// ProcessDataRecord, leaving one DataPointSet per matched colour on file.
        /// </summary>
        void IRawDataReader.ReadDataPoints(File file, List<ProfileKitTypeColour> colours)
        {
            ABIFileHeaderConvert ABIHeader = new ABIFileHeaderConvert();
            ABIFileHeader ABIHeaderConverted = new ABIFileHeader();
            ABIFileDataHeaderConvert ABIRecord = new ABIFileDataHeaderConvert();
            ABIFileDataHeader ABIRecordConverted = new ABIFileDataHeader();
            if (OpenFile(file.FileFullPath))
            {
                try
                {
                    _fileStream.BaseStream.Position = 0;
                    byte[] b = _fileStream.ReadBytes(407);
                    GCHandle pinnedPacket = GCHandle.Alloc(b, GCHandleType.Pinned);
                    ABIHeader = (ABIFileHeaderConvert)Marshal.PtrToStructure(pinnedPacket.AddrOfPinnedObject(), typeof(ABIFileHeaderConvert));
                    ABIHeaderConverted = (ABIFileHeader)Marshal.PtrToStructure(pinnedPacket.AddrOfPinnedObject(), typeof(ABIFileHeader));
                    pinnedPacket.Free();
                    ABIHeaderConverted.Records = ConvertBytesToLong(ABIHeader.Records);
                    // For .hid files the directory is taken to start at the first DATA bytes in
                    // the file, falling back to the header's offset when none is found.
                    if (isHID(file.FileFullPath))
                    {
                        if ((ABIHeaderConverted.OffsetToFirstRecord = getHIDOffset()) < 0) ABIHeaderConverted.OffsetToFirstRecord = ConvertBytesToLong(ABIHeader.OffsetToFirstRecord);
                    }
                    else
                    {
                        ABIHeaderConverted.OffsetToFirstRecord = ConvertBytesToLong(ABIHeader.OffsetToFirstRecord);
                    }
                    int StartPos = ABIHeaderConverted.OffsetToFirstRecord;
                    _fileStream.BaseStream.Position = StartPos;
                    // For .hid files the Records limit does not apply, so entries are read until
                    // fewer than 28 bytes remain. Other files stop after Records entries, as in
                    // ReadFileInfo.
                    while (_fileStream.BaseStream.Position + 28 <= _fileStream.BaseStream.Length
                        && (isHID(file.FileFullPath) || StartPos < ABIHeaderConverted.OffsetToFirstRecord + 28L * ABIHeaderConverted.Records))
                    {
                        b = _fileStream.ReadBytes(28);
                        GCHandle pinnedPacket2 = GCHandle.Alloc(b, GCHandleType.Pinned);
                        ABIRecord = (ABIFileDataHeaderConvert)Marshal.PtrToStructure(pinnedPacket2.AddrOfPinnedObject(), typeof(ABIFileDataHeaderConvert));
                        pinnedPacket2.Free();
                        ABIRecordConverted.DataName = ConvertBytesToStr(ABIRecord.DataName);
                        ABIRecordConverted.TagNumber = ConvertBytesToLong(ABIRecord.TagNumber);
                        // Only DATA entries are handled; every other name is skipped.
                        switch (ABIRecordConverted.DataName)
                        {
                            case "DATA":
                                ConvertDataHeader(ref ABIRecordConverted, ABIRecord);
                                ProcessDataRecord(ABIRecordConverted, file, colours);
                                break;
                        }
                        // Seeks back to the next entry because ProcessDataRecord moved the stream
                        // to read the trace bytes.
                        StartPos += 28;
                        if (_fileStream.BaseStream.Position != StartPos)
                        {
                            _fileStream.BaseStream.Position = StartPos;
                        }
                    }
                }
                finally
                {
                    CloseFile();
                }

            }
        }
    }
}
