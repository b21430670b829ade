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
			TrainingPath = GetStudyFolder() + "\\TrainingFiles";
			ImageFolder = GetStudyFolder() + "\\TiledAutoScan\\";
			XAF = new XTAutoScanTiledForm(this, api);
			XAF.Owner = this;
			this.Owner = parentForm;
		}

		private void pictureBoxRoadmap1_MouseDown(object sender, MouseEventArgs e)
		{
			throw new NotImplementedException();
		}

		private void pictureBoxRoadmap1_MouseUp(object sender, MouseEventArgs e)
		{
			throw new NotImplementedException();
		}

		private void AutoSelectCapRegion()
		{
			throw new NotImplementedException();
		}
	}
}
