/*
 * Declares one operation that reads a file's data points for the given kit colours.
 */
using FaSTR.Data.Configuration;
using FaSTR.Model.AnalysedProfile;
using System.Collections.Generic;

namespace FaSTR.Business.Interfaces
{
    public interface IRawDataReader
    {
        void ReadDataPoints(File file, List<ProfileKitTypeColour> colours);

    }
}
