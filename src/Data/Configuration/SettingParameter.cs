/*
 * Definition of a parameter: a name, a description and a default held either as a nullable decimal
 * or as a string, plus an active flag.
 */
namespace FaSTR.Data.Configuration
{
    public class SettingParameter
    {
        public int SettingParameterId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public decimal? DefaultValueNumber { get; set; }
        public string DefaultValueString { get; set; }
        public bool IsActive { get; set; }
    }
}
