/*
 * A project that groups analysed Files under one Setting and profile kit type, with analyser and
 * date, size method, kit colours, size standard values, parameters and locus ranges.
 */
using FaSTR.Data.Configuration;
using FaSTR.Model.ViewModel;
using System;
using System.Collections.Generic;

namespace FaSTR.Model.AnalysedProfile
{
    public class Project
	{
		public Guid ProjectID { get; set; }
		public string Analyser { get; set; }
		public DateTime AnalyseDate { get; set; }

		public int ProfileKitTypeID { get; set; }
		public string Name { get; set; }
		public string SizeMethod { get; set; }

		public List<KitColour> KitColours { get; set; }
		public double[] SizeStandardValues { get; set; }

		public List<File> Files { get; set; }
		public Setting Setting { get; set; }
		public List<SettingParameter> Parameters { get; set; }
		public List<LocusRange> LocusRanges { get; set; }	
		
    }
}
