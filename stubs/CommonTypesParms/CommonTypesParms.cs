// Stand-in for the main instrument program's CommonTypesParms assembly: the shared enums,
// delegates and small value types that the Inspect panel and the AutoScan windows use.
using System;
using System.Diagnostics;

namespace CommonTypesParms
{
	public enum userControlClicks
	{
		conChangeBrightness, conMoveStageEx, conObjectiveChanged, conScaleObjective, conSnapImage,
		conSwitchFluoLight, conTakeMovie, conTrackScale,
		CIRCLETOOL, ERASETOOL, FREEHANDTOOL, PANTOOL, SELECTIONTOOL, CAPTURELINETOOL, CAPTURESPOTTOOL, RULERTOOL
	}
	public enum userControlTypes { controlSelf, controlObserveTools, PICTURECONTROL }
	public enum drawingTool { NO_TOOL, PANTOOL, FREEHAND, CUTARROW, CIRCLE, ERASER, SELECTIONTOOL, MOVE, RULER, LASERSPOT }
	public enum contextOperation
	{
		NO_CONTEXT_OPERATION, PASTE_ITEMS, ADD_TO_ATTACH, ADD_TO_CUT, DELETE_ITEM,
		DELETE_ALL_SPOT_FROM_OBJECT, CHANGE_LASER_ON, DELETE_SPOT_FROM_OBJECT
	}
	/// <summary>The files spell the polygon three ways; all name the same primitive.</summary>
	public enum drawingPrimitiveTypes { LINE = 0, POLYGON = 1, Polygon = 1, dwgpPolygon = 1, CIRCLE = 2, SPOT = 3, FREEHAND = 4 }
	public enum materialType { LCM, Glass, PEN, OPAQUENOCELL }
	public enum drawingItemStatus { NORMAL, SELECTED, HIGHLIGHTED }
	public enum callbackAction
	{
		AutoScanEnd, AutoScanEndWithError, mmDrasazoAutoScan, mmDrasazoAutoScanHarvest,
		mmDrasazoAutoScanPixelLearn, mmDrasazoAutoScanTextureLearn, mmDrasazoAutoScanObjectLearn,
		AUTOSCANXT_TILE_SCAN, AUTOSCANXT_TILE_HARVEST
	}
	/// <summary>The files spell the dashed mode two ways; both name the same mode.</summary>
	public enum lcmCutMode { NONE = 0, MODE_DASHED = 1, DASHED = 1, RASTER = 2 }
	public enum stageMoveType { XYPrecise, XYFast }
	public enum imageFileExtensions { JPG, TIF, BMP, PNG }
	public enum hardwareType { hwTURRET, hwFOCUS, hwSTAGE }
	public enum hardwareState { Ready, Busy, Failed }
	public enum FeatureID { AutoScanXT }
	public enum containerPosition { Unknown, Present, Load, Work }
	public enum diffPosition { Out = 0, In = 1 }
	public enum Completed { No = 0, Yes = 1 }
	public enum Selected { No = 0, Yes = 1 }

	public delegate void instrumentDelegate(hardwareState state);
	public delegate void actionDelegate(callbackAction action, float param1, float param2);
	public delegate void UpdateOverlayEventHandler(object sender, EventArgs e);

	/// <summary>Camera properties kept by the Inspect panel between sessions.</summary>
	[Serializable]
	public struct camVCDprops
	{
		public int Brightness;
		public int Hue;
		public int Saturation;
		public bool WhitebalAuto;
		public int WhitebalBlue;
		public int WhitebalRed;
		public int Gain;
		public float Exposure;
		public int DiffuserPos;
	}

	/// <summary>Header values written into a saved image.</summary>
	public class ImagePropValues
	{
		public float scale;
		public float stagex;
		public float stagey;
		public string name = "";
		public string notes = "";
		public string objective = "";
	}

	public static class CommonConstants
	{
		public const string tempTifFilename = "TiledImageTemp.tif";
	}

	public static class Memory
	{
		public static void ForceGarbageCollection()
		{
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}
	}

	/// <summary>Stopwatch in seconds.</summary>
	public class TestTimer
	{
		private readonly Stopwatch watch = Stopwatch.StartNew();
		public void Start() { watch.Reset(); watch.Start(); }
		public double GetElapsedTime() { return watch.Elapsed.TotalSeconds; }
	}
}
