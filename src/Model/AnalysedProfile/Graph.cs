/*
 * Plot description with axis bounds and four lists: x labels, locus bands, ladder ranges and
 * thresholds. Each Add method creates its list on first use, so a list stays null until something
 * is added to it.
 */
using FaSTR.Model;
using System.Collections.Generic;
using System.Linq;

namespace FaSTR.Model.AnalysedProfile
{
    public class Graph
    {
        public int MinX { get; set; }
        public int MaxX { get; set; }
        public int MaxY { get; set; }
        public int MinY { get; set; }
        public List<XLabel> XLabels { get; set; }
        public List<LocusRange> LocusRanges { get; set; }
        public List<LadderRange> LadderRanges { get; set; }
        public List<Threshold> Thresholds { get; set; }

        public void AddXLabel(double x, string label)
        {
            if (XLabels == null) XLabels = new List<XLabel>();

            XLabels.Add(new XLabel { X = x, Label = label });
        }

        /// <summary>
        /// Skips an entry whose colour, start and end all match an existing one. For example,
        /// adding (100, 200, 1) twice keeps one entry, while (100, 201, 1) is added as new. The
        /// check scans the whole list on each call.
        /// </summary>
        public void AddLadderShadow(int startX, int endX, int colourId)
        {
            if (LadderRanges == null) LadderRanges = new List<LadderRange>();
            if (LadderRanges.Where(l => l.ColourId == colourId && l.StartX == startX && l.EndX == endX).Any()) return;

            LadderRanges.Add(new LadderRange { StartX = startX, EndX = endX, ColourId = colourId });
        }

        /// <summary>
        /// Unlike AddLadderShadow, this method, AddXLabel and AddThreshold append without a
        /// duplicate check.
        /// </summary>
        public void AddLocusBand(int startX, int endX, int bandColour, string locusName)
        {
            if (LocusRanges == null) LocusRanges = new List<LocusRange>();
            LocusRanges.Add(new LocusRange { StartX = startX, EndX = endX, ColourId = bandColour, LocusName = locusName });
        }

        public void AddThreshold(int height, int colourId, int typeId)
        {
            if (Thresholds == null) Thresholds = new List<Threshold>();

            Thresholds.Add(new Threshold { Height = height, ColourId = colourId, TypeId = typeId });
        }
    }
}
