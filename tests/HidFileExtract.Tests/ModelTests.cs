/*
 * Pins two model behaviours: which repeated Graph additions collapse into one, and how
 * Locus.CompareTo orders loci by colour and then by range.
 */
using FaSTR.Data.Configuration;
using FaSTR.Model.AnalysedProfile;
using Xunit;

namespace HidFileExtract.Tests
{
    public class ModelTests
    {
        [Fact]
        public void GraphKeepsOneLadderShadowButRepeatsLocusBands()
        {
            var graph = new Graph();
            graph.AddXLabel(100.5, "100");
            graph.AddThreshold(50, 1, 2);
            graph.AddLadderShadow(10, 20, 1);
            graph.AddLadderShadow(10, 20, 1);
            // A different third argument counts as a distinct range, so two ladder ranges remain
            // out of three calls.
            graph.AddLadderShadow(10, 20, 2);
            graph.AddLocusBand(10, 20, 1, "D3S1358");
            // Identical locus bands are both kept, unlike the ladder shadows above.
            graph.AddLocusBand(10, 20, 1, "D3S1358");

            Assert.Equal("100", Assert.Single(graph.XLabels).Label);
            Assert.Equal(50, Assert.Single(graph.Thresholds).Height);
            Assert.Equal(2, graph.LadderRanges.Count);
            Assert.Equal(2, graph.LocusRanges.Count);
        }

        [Fact]
        public void LociOrderByColourFileIndexThenRangeMin()
        {
            var blue = new ProfileKitTypeColour { FileIndex = 1 };
            var orange = new ProfileKitTypeColour { FileIndex = 105 };
            var early = new Locus { ProfileKitTypeColour = orange, RangeMin = 100 };
            var late = new Locus { ProfileKitTypeColour = orange, RangeMin = 300 };

            // The colour FileIndex decides first, so blue (1) sorts before orange (105) even
            // though its RangeMin of 400 is above 100.
            Assert.True(new Locus { ProfileKitTypeColour = blue, RangeMin = 400 }.CompareTo(early) < 0);
            Assert.True(late.CompareTo(early) > 0);
            // Comparing a Locus with a non-Locus object yields 0.
            Assert.Equal(0, late.CompareTo("locus"));
        }
    }
}
