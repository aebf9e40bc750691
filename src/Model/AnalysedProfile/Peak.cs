/*
 * A peak in one file's data: colour, scan span and Scan, height and area, sizes, locus and values,
 * error fields, status flags, neural network results and links to related peaks.
 */
using System;
using System.Collections.Generic;

namespace FaSTR.Model.AnalysedProfile
{
    public class Peak
    {
        public Guid PeakID { get; set; }
        /// <summary>
        /// Id is a string kept separately from the Guid PeakID.
        /// </summary>
        public string Id { get; set; }
        public Guid FileID { get; set; }
        public int Area { get; set; }
        public int ColourID { get; set; }
        public int StartScan { get; set; }
        public int EndScan { get; set; }
        public string Error { get; set; }
        public string ErrorLabel { get; set; }
        public int ErrorCode { get; set; }
        public int Height { get; set; }
        public string Locus { get; set; }
        public int LocusID { get; set; }
        public int Scan { get; set; }
        public float Size { get; set; }
        public float SizeLadder { get; set; }
        public string Value { get; set; }
        public string CallValue { get; set; }
        public bool Bad { get; set; }
        public bool NeedToShow { get; set; }
        public bool Homozygous { get; set; }
        public bool HomozygousToSmall { get; set; }
        public float Offset { get; set; }
        /// <summary>
        /// PullupPeakID and ErrorPeakID sit beside the PullupPeak and ErrorPeak references, so a
        /// peak can point to another peak both by id and by object.
        /// </summary>
        public Guid PullupPeakID { get; set; }
        public Guid ErrorPeakID { get; set; }
        public int PeakNumber { get; set; }
        public int StutterNumber { get; set; }
        public string Comment { get; set; }
        public bool ANNCall { get; set; }
        public List<NeuralNetworkResult> NeuralNetworkResults { get; set; }

        public File File { get; set; }
        public Peak PullupPeak { get; set; }
        public Peak ErrorPeak { get; set; }
    }
}
