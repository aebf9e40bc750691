/*
 * Builds ABIF byte images for the program tests. Write lays out a zeroed 128-byte header, the
 * out-of-line data, zero padding up to byte 420, and then one 28-byte directory record per entry.
 * It then patches the signature, entry count and directory offset into the header. The helpers
 * encode numbers big-endian and strings as length-prefixed or nul-terminated.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace HidFileExtract.Tests
{
    /// <summary>
    /// Writes small ABIF files: a 128-byte header, the data, then the directory. Data of 4 bytes
    /// or less sits in its entry. The first <c>hidden</c> entries stand before the offset that
    /// the header gives.
    /// </summary>
    static class Abif
    {
        public static byte[] Write(int hidden, params (string Name, int Number, short Type, short Size, byte[] Data)[] entries)
        {
            var data = new List<byte>(new byte[128]);
            var offsets = new List<int>();
            foreach (var e in entries)
            {
                // An offset is recorded for every entry, even inline ones, so that offsets[i]
                // matches entries[i]; only data longer than 4 bytes moves the end.
                offsets.Add(data.Count);
                if (e.Data.Length > 4)
                    data.AddRange(e.Data);
            }
            while (data.Count < 420)
                data.Add(0);
            var directory = new List<byte>();
            for (int i = 0; i < entries.Length; i++)
            {
                var e = entries[i];
                // A record is 28 bytes only when Name is exactly four ASCII characters.
                directory.AddRange(Encoding.ASCII.GetBytes(e.Name));
                directory.AddRange(Long(e.Number));
                directory.AddRange(Short(e.Type, e.Size));
                // The element count is byte length over element size: Short(1, 2, 3) is 6 bytes at
                // size 2, so 3.
                directory.AddRange(Long(e.Data.Length / e.Size));
                directory.AddRange(Long(e.Data.Length));
                // Small data is zero-filled to 4 bytes in place, so Short(24) becomes 00 18 00 00,
                // and the 4-byte Long(96) stays inline too.
                directory.AddRange(e.Data.Length > 4 ? Long(offsets[i]) : e.Data.Concat(new byte[4 - e.Data.Length]));
                directory.AddRange(new byte[4]);
            }
            var file = data.Concat(directory).ToArray();
            Encoding.ASCII.GetBytes("ABIF").CopyTo(file, 0);
            Long(entries.Length - hidden).CopyTo(file, 18);
            // In the HID test the data ends at 420 and one entry is hidden, so the count is 2 and
            // the offset is 448, which leaves the DATA record at 420 before it.
            Long(data.Count + 28 * hidden).CopyTo(file, 26);
            return file;
        }

        public static byte[] P(string s) => new[] { (byte)s.Length }.Concat(Encoding.ASCII.GetBytes(s)).ToArray();
        public static byte[] C(string s) => Encoding.ASCII.GetBytes(s + "\0");
        public static byte[] Long(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
        /// <summary>
        /// Each value keeps only its low 16 bits, so 0xFFFF is written as FF FF.
        /// </summary>
        public static byte[] Short(params int[] v) => v.SelectMany(x => new[] { (byte)(x >> 8), (byte)x }).ToArray();
    }
}
