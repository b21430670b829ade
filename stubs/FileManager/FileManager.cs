// Stand-in for the main instrument program's FileManager assembly: message ids, settings-file
// kinds, the XML settings classes and the file service behind api.files. All paths lie under
// one data folder.
using System;
using System.IO;
using System.Xml.Serialization;
using CommonTypesParms;

namespace FileManager
{
	public enum msgID
	{
		IMAGE_MANAGER_ERROR, InvalidXMLFile, ObservetoolsGetFocusRangeFail, ObservetoolsIsMosaicON,
		ObservetoolsLensPosFail, ObservetoolsMosaicMovieInProgErr, ObservetoolsMoveStageFail,
		ObservetoolsMovieOpenFail, ObservetoolsObjDetecFail, ObservetoolsObjMoveFail,
		ObservetoolsStartTiledImage, ObservetoolsTiledImageError
	}
	public enum XMLFile { InstrumentSettings, stageSpecification }
	public enum BinaryFile { Observetools }
	/// <summary>Objective index 0..6 (2x..100x) used for exposure ratios.</summary>
	public enum brightnessID { Obj2X, Obj4X, Obj10X, Obj20X, Obj40X, Obj60X, Obj100X }
	public enum CondenserType { Unknown, PhaseContrast, DIC, Brightfield }
	public enum FluorescenceType { Unknown = 0, Red = 1, Green = 2, Blue = 3, TriplePass = 4, User = 5, UV = 6, Analyzer = 7 }

	/// <summary>Writes lines to the program's error log file.</summary>
	public class ErrorLogger
	{
		private readonly string path;
		public ErrorLogger(string path) { this.path = path; }
		public void WriteToLog(string text)
		{
			File.AppendAllText(path, DateTime.Now.ToString("s") + " " + text + Environment.NewLine);
		}
		public void WriteToLog(msgID id) { WriteToLog(id.ToString()); }
	}

	/// <summary>The file service (api.files).</summary>
	public class Files
	{
		public readonly string DataFolder;
		public ErrorLogger errorLogger;

		public Files(string dataFolder)
		{
			DataFolder = dataFolder;
			Directory.CreateDirectory(ImageFilePath);
			Directory.CreateDirectory(StudyFolder);
			errorLogger = new ErrorLogger(Path.Combine(DataFolder, "error.log"));
		}
		/// <summary>Where snapshots and movies go; ends with a separator.</summary>
		public string ImageFilePath { get { return Path.Combine(DataFolder, "Images") + Path.DirectorySeparatorChar; } }
		public string StudyFolder { get { return Path.Combine(DataFolder, "Study"); } }

		/// <summary>The user's settings file, or the shipped default one when alternate is set.</summary>
		public string GetFilename(BinaryFile which, bool alternate)
		{
			return Path.Combine(DataFolder, (alternate ? "Default" : "") + which + ".bin");
		}
		public string GetXMLFilename(XMLFile which, bool alternate)
		{
			return Path.Combine(DataFolder, which == XMLFile.InstrumentSettings ? "InstrumentSettings.xml" : "StageSpecification.xml");
		}
		/// <summary>The first free ImageNNNN name in the image folder.</summary>
		public bool GetNextImageFilename(imageFileExtensions ext, bool ask, ref string path)
		{
			path = NextFree("Image", "." + ext.ToString().ToLowerInvariant());
			return true;
		}
		public bool GetNextVideoFilename(ref string path)
		{
			path = NextFree("Movie", ".avi");
			return true;
		}
		private string NextFree(string stem, string ext)
		{
			for (int i = 1; ; i++)
			{
				string p = ImageFilePath + stem + i.ToString("0000") + ext;
				if (!File.Exists(p)) return p;
			}
		}
	}

	/// <summary>Reads InstrumentSettings.xml through XmlSerializer.</summary>
	public class InstrumentSettings
	{
		public InstrumentValues Values;
		public InstrumentSettings(string xmlFilename)
		{
			using (FileStream fs = new FileStream(xmlFilename, FileMode.Open, FileAccess.Read))
				Values = (InstrumentValues)new XmlSerializer(typeof(InstrumentValues)).Deserialize(fs);
		}
	}
	[XmlRoot("InstrumentSettings")]
	public class InstrumentValues
	{
		public InstrumentDefaults InstrumentDefaults = new InstrumentDefaults();
		public CameraDefaults CameraDefaults = new CameraDefaults();
	}
	public class InstrumentDefaults { public float AutoBrightness; }
	public class CameraDefaults
	{
		public int Hue;
		public int Saturation;
		public int WhiteBalBlue;
		public int WhiteBalRed;
	}

	/// <summary>StageSpecification.xml: microns per pixel for each objective.</summary>
	[XmlRoot("StageSpecification")]
	public class stageSerializer
	{
		public float CoefficientObjective2X;
		public float CoefficientObjective4X;
		public float CoefficientObjective10X;
		public float CoefficientObjective20X;
		public float CoefficientObjective40X;
		public float CoefficientObjective60X;
		public float CoefficientObjective100X;
	}

	public class TileInfo
	{
		public int col;
		public int row;
		public int regSelected;
	}
}
