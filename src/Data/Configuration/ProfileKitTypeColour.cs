/*
 * A colour within a profile kit type. FileIndex is the value Locus.CompareTo sorts on first, and
 * Loci holds the loci assigned to the colour.
 */
using System;
using System.Collections.Generic;

namespace FaSTR.Data.Configuration
{
    public class ProfileKitTypeColour
    {
        public Guid ProfileKitTypeColourId { get; set; }
        public int ProfileKitTypeId { get; set; }
        public int ColourId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int FileIndex { get; set; }
        public bool IsStandardColour { get; set; }
        public bool IsActive { get; set; }

        public virtual List<Locus> Loci { get; set; }
    }
}
