using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using P3API;
using CommonTypesParms;

namespace XTAutoScan
{
	/// <summary>
	/// The construction of the tiled AutoScan sheet and its overview mouse handlers.
	/// </summary>
	public partial class XTAutoScanTiledSetting
	{
		public XTAutoScanTiledSetting(Form parentForm, P3api api)
		{
			InitializeComponent();
			this.api = api;
			api.AutoScanOpened = true;
			AutoScanGroupIndex = api.captureGroup.AutoScanCaptureGroupIndex;
			oManaged = new XTAutoScanManagedLib.ManagedAutoScan();
			MgdObjRegions = oManaged.regions;
			AllTilesRegions = new ArrayList();
			estTimer = new TestTimer();
			TiledAutoScan = new FileManager.TiledAutoScanSerializer();
			// The code joins TrainingPath + "\\" + name and ImageFolder + name. The tile images
			// are opened natively (new Bitmap), so ImageFolder uses the platform's separator.
			TrainingPath = System.IO.Path.Combine(GetStudyFolder(), "TrainingFiles");
			ImageFolder = System.IO.Path.Combine(GetStudyFolder(), "TiledAutoScan") + System.IO.Path.DirectorySeparatorChar;
			System.IO.Directory.CreateDirectory(ImageFolder);
			XAF = new XTAutoScanTiledForm(this, api);
			XAF.Owner = this;
			this.Owner = parentForm;
		}

		/// <summary>
		/// With "move stage" checked a click moves the stage to that point of the slide. Otherwise
		/// it starts a rubber band that MouseMove stretches and MouseUp ends; drawing an area
		/// leaves Whole Cap for Selected Area.
		/// </summary>
		private void pictureBoxRoadmap1_MouseDown(object sender, MouseEventArgs e)
		{
			if(e.Button != MouseButtons.Left)
				return;
			if(checkBoxOverviewMoveStage.Checked)
			{
				// Overview pixels from the slide's corner to microns on the slide.
				MoveStage(true, (e.X - SlideBorder.X) * ovMicronPerPixelX, (e.Y - SlideBorder.Y) * ovMicronPerPixelY);
				return;
			}
			radioButtonSelected.Checked = true;
			selectionInProcess = true;
			selectionStartPoint = e.Location;
			selectionLastPoint = e.Location;
			pictureBoxRoadmap1.Invalidate();
		}

		private void pictureBoxRoadmap1_MouseUp(object sender, MouseEventArgs e)
		{
			if(selectionInProcess == false)
				return;
			selectionInProcess = false;
			selectionLastPoint = e.Location;
			pictureBoxRoadmap1.Invalidate();
		}

		/// <summary>
		/// Selects the square around the active cap's circle as painted on the overview
		/// (CapLocation: centre and radius in overview pixels). Fields only: the scan thread calls it.
		/// </summary>
		private void AutoSelectCapRegion()
		{
			int r = CapLocation.Width;
			selectionStartPoint = new Point(CapLocation.X - r, CapLocation.Y - r);
			selectionLastPoint = new Point(CapLocation.X + r, CapLocation.Y + r);
		}
	}
}
