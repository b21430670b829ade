// Stand-in for the main instrument program's P3API.P3api: the interface the program hands its
// plug-ins through GetApiInterface. It keeps the program's state (flags, status bar, messages)
// and passes the panel's notifications to the host window through ParentNotified.
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using CommonTypesParms;
using FileManager;
using CaptureGroupManager;

namespace P3API
{
	public delegate void ParentNotifiedHandler(userControlClicks click, userControlTypes source, object value);
	public delegate void StatusHandler(string text, bool log);

	public partial class P3api
	{
		public Files files;
		public HardwareMgr hardware;
		public ImageMgr image;
		public CaptureGroups captureGroup;
		public Container.ContainerMgr container;

		public bool snapShooting;
		public bool usingTiledImageTempFile;
		public bool AutoScanOpened { get; set; }
		public bool AFTracking { get; set; }
		public bool LcmOnly { get; set; }

		/// <summary>The host window's part of NotifyParentForm.</summary>
		public event ParentNotifiedHandler ParentNotified;
		/// <summary>What the status bar shows; log is true for UpdateStatusBarLog.</summary>
		public event StatusHandler StatusChanged;
		public event UpdateOverlayEventHandler UpdateSnapOverlay;
		public event UpdateOverlayEventHandler UpdateAutoScanOverlay;

		/// <summary>Everything lives under dataFolder; the shipped settings files are copied there
		/// from the program's own data folder when missing.</summary>
		public P3api(string dataFolder)
		{
			string shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
			Directory.CreateDirectory(dataFolder);
			foreach (string f in Directory.GetFiles(shipped))
			{
				string dest = Path.Combine(dataFolder, Path.GetFileName(f));
				if (!File.Exists(dest)) File.Copy(f, dest);
			}
			files = new Files(dataFolder);
			hardware = new HardwareMgr(this);
			image = new ImageMgr(this);
			captureGroup = new CaptureGroups();
			container = new Container.ContainerMgr();
		}

		public void NotifyParentForm(userControlClicks click, userControlTypes source, object value)
		{
			if (click == userControlClicks.conScaleObjective) ZoomFactor = (float)value;
			if (ParentNotified != null) ParentNotified(click, source, value);
		}

		public void UpdateStatusBar(string text) { UpdateStatusBar(null, null, text, null); }
		public void UpdateStatusBar(string p1, string p2, string p3, string p4)
		{
			if (StatusChanged != null) StatusChanged(p1 ?? p2 ?? p3 ?? p4, false);
		}
		public void UpdateStatusBarLog(string text) { UpdateStatusBarLog(text, null, null, null); }
		public void UpdateStatusBarLog(string p1, string p2, string p3, string p4)
		{
			string text = p1 ?? p2 ?? p3 ?? p4;
			files.errorLogger.WriteToLog(text);
			if (StatusChanged != null) StatusChanged(text, true);
		}
		public void WriteToLog(string text) { files.errorLogger.WriteToLog(text); }

		public string GetMessage(msgID id)
		{
			switch (id)
			{
				case msgID.IMAGE_MANAGER_ERROR: return "{0}: image error: {1}";
				case msgID.InvalidXMLFile: return "{0}: invalid or missing XML file {1}.";
				case msgID.ObservetoolsGetFocusRangeFail: return "Could not read the focus range for objective {0}.";
				case msgID.ObservetoolsIsMosaicON: return "The objective cannot be changed at this stage position.";
				case msgID.ObservetoolsLensPosFail: return "Unexpected turret position {0}.";
				case msgID.ObservetoolsMosaicMovieInProgErr: return "{0}: not possible while a tiled image is in progress.";
				case msgID.ObservetoolsMoveStageFail: return "The stage move failed.";
				case msgID.ObservetoolsMovieOpenFail: return "The movie recorder could not be started.";
				case msgID.ObservetoolsObjDetecFail: return "The current objective could not be detected.";
				case msgID.ObservetoolsObjMoveFail: return "Could not move to objective {0} ({1}).";
				case msgID.ObservetoolsStartTiledImage: return "Tiled image armed: click on the overview to start.";
				case msgID.ObservetoolsTiledImageError: return "{0}: not possible while a movie is being recorded.";
			}
			return id.ToString();
		}

		/// <summary>The licence service is not part of this stand-in: every feature is refused.</summary>
		public bool CheckLicense(FeatureID feature, bool showMessage)
		{
			if (showMessage)
				MessageBox.Show("No licence for " + feature + ".", "Licence", MessageBoxButtons.OK, MessageBoxIcon.Stop);
			return false;
		}

		/// <summary>The main window's part of GiveKeyToMainform.</summary>
		public event Action<Keys> KeyGivenToMainform;
		public void GiveKeyToMainform(Keys key)
		{
			if (KeyGivenToMainform != null) KeyGivenToMainform(key);
		}

		public bool Simulate() { return false; }
		public void StartVideo() { hardware.VideoRunning = true; }
		public void StopVideo() { hardware.VideoRunning = false; }
		public void UpdateOverlay() { }
		public void ClearOverlay() { }
		public void UpdateOverview() { }
		public void UpdateSelectControl() { }
		public void UpdateOverlayOnStaticImages()
		{
			if (UpdateSnapOverlay != null) UpdateSnapOverlay(this, EventArgs.Empty);
		}
		public void RaiseUpdateAutoScanOverlay()
		{
			if (UpdateAutoScanOverlay != null) UpdateAutoScanOverlay(this, EventArgs.Empty);
		}
		public void StartDisplayProgressBar(string text, int min, int max, bool marquee) { UpdateStatusBar(text); }
		public void StopDisplayProgressBar() { }
		public void ShowNonFadingDialog(string caption, string message, Point location, Size size, object icon, Point location2, IWin32Window owner)
		{
			MessageBox.Show(owner, message, caption);
		}

		public int StaticImagesOpen;
		public void OpenStaticImage() { StaticImagesOpen++; }
		public void ClosedStaticImage() { StaticImagesOpen--; }

		private drawingTool currentTool = drawingTool.SELECTIONTOOL;
		public void GetDrawingTool(ref drawingTool tool) { tool = currentTool; }
		public void SetDrawingTool(drawingTool tool) { currentTool = tool; }
		public bool DrawScale;
		public bool GetDrawScale() { return DrawScale; }
		public materialType GetActiveSlidesType() { return container.ActiveSlideMaterial; }

		public void DeleteItemsInGroup(int group, int item) { captureGroup.DeleteItems(group, item); }
		public void SelectItemsInGroup(int group, int item) { captureGroup.SelectItems(group, item); }
	}
}
