// Stand-in for the instrument's cap placement and lasers: UV cutting and IR capture are carried
// out on the selected items of the capture groups and reported on the status bar.
using System.Collections;
using CommonTypesParms;
using DrawingItems;

namespace P3API
{
	public partial class P3api
	{
		public bool CapOnSlide;
		public bool LcmFirst;
		public lcmCutMode CutCaptureMode;
		/// <summary>What the lasers did, in order: "cut n" or "capture n".</summary>
		public ArrayList LaserLog = new ArrayList();

		public bool ActiveCapOnSlide() { return CapOnSlide; }
		public bool PlaceCap()
		{
			CapOnSlide = true;
			hardware.StageCapInView = true;
			return true;
		}
		public bool GetCutControlLcmFirst() { return LcmFirst; }
		public void SetCutCaptureMode(lcmCutMode mode, int n) { CutCaptureMode = mode; }

		/// <summary>Fires the UV laser along the points and marks the selected items cut.</summary>
		public bool CutItems(ArrayList points, bool wait, ref int viaID, ref string err, bool b2, bool b3)
		{
			if (points == null || points.Count == 0) { err = "Nothing to cut."; return false; }
			foreach (ArrayList g in captureGroup.Groups)
				foreach (DrawingItem di in g) if (di.Selected && !di.LCMOnlyItem) di.Cut = true;
			LaserLog.Add("cut " + points.Count);
			UpdateStatusBarLog(string.Format("UV cut: {0} points.", points.Count));
			err = "";
			return true;
		}
		/// <summary>Fires the IR laser at the selected items' spots of the group and marks them captured.</summary>
		public bool CaptureItems(int group, bool wait, float x0, float y0, float x1, float y1, bool b2, ref int viaID, ref string err)
		{
			int spots = 0;
			foreach (DrawingItem di in captureGroup.Groups[group])
				if (di.Selected) { di.Captured = true; spots += di.LaserSpots.Count; }
			if (spots == 0) { err = "Nothing to capture."; return false; }
			LaserLog.Add("capture " + spots);
			UpdateStatusBarLog(string.Format("IR capture: {0} spots.", spots));
			err = "";
			return true;
		}
	}
}
