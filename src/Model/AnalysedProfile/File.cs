/*
 * The per-input record that Program builds through ReadFileInfo and ReadDataPoints and writes as
 * XML. It holds identity and path fields, type and status flags, per-colour DataPointSets, a float
 * Size array, Peaks, a Graph, and fit results in LeastSquares and LocalSoutherns.
 */
using FaSTR.Model.ViewModel;
using System;
using System.Collections.Generic;

namespace FaSTR.Model.AnalysedProfile
{
    /// <summary>
    /// Shares its name with System.IO.File, which is why Program imports it under an alias.
    /// </summary>
    public class File
    {
        public Guid FileID { get; set; }
        public Guid ProjectID { get; set; }
        public string Filename { get; set; }
        public string FileFullPath { get; set; }
        public string SampleNumber { get; set; }
        public string Position { get; set; }
        public int SampleTypeID { get; set; }
        public string ControlName { get; set; }
        public Guid LadderFileID { get; set; }
        public int FileType { get; set; }
        public bool FailedStandard { get; set; }
        public bool ReviewSizeStandard { get; set; }
        public bool SizeStandardReviewed { get; set; }
        public int SortOrder { get; set; }
        public bool Passed { get; set; }
        public int PlateSize { get; set; }
        public int TotalCapillaries { get; set; }
        public string Description { get; set; }
        public string CaseNumber { get; set; }
        public Graph Graph { get; set; }
        public int NumberOfContributors { get; set; }
        public int AnalystNumberOfContributors { get; set; }
        public string Warnings { get; set; }

        public Project Project { get; set; }
        public List<DataPointSet> DataPointSets { get; set; }
        /// <summary>
        /// Size is a float array, held apart from the integer arrays inside DataPointSets.
        /// </summary>
        public float[] Size { get; set; }
        public List<Peak> Peaks { get; set; }

        /// <summary>
        /// LeastSquare and LocalSouthern each point back here through FileID and a File property.
        /// </summary>
        public virtual List<LeastSquare> LeastSquares { get; set; }
        public virtual List<LocalSouthern> LocalSoutherns { get; set; }
    }
}
