// Example host: a short main window that plays the main instrument program's part. It hands
// the plug-ins the stand-in P3api, shows the Inspect panel and a ruler, runs login and logoff,
// shows the status bar, forwards the mouse wheel, and acts on the panel's notifications
// (snapshot saving, the movie recorder, the Static Image window's drawing tools).
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CommonTypesParms;
using ObserveTools;
using P3API;

namespace XTHost
{
	public class MainForm : Form
	{
		private readonly P3api api;
		public readonly UserControlObserveTools1 Panel;
		public readonly RulerControl Ruler;
		public readonly StatusBar StatusBar = new StatusBar();
		public readonly MovieRecorder Recorder;
		private DateTime lastWheel = DateTime.MinValue;

		public MainForm(string dataFolder)
		{
			api = new P3api(dataFolder);
			Recorder = new MovieRecorder(api.GrabFrame);
			api.ParentNotified += OnParentNotified;
			// The plug-ins also report from their worker threads; the bar is set on its own thread.
			api.StatusChanged += (text, log) =>
			{
				if (!StatusBar.InvokeRequired) StatusBar.Text = text ?? "";
				else if (StatusBar.IsHandleCreated) StatusBar.BeginInvoke(new Action(() => StatusBar.Text = text ?? ""));
			};
			api.KeyGivenToMainform += key => { if (key == Keys.Escape) Activate(); };
			Text = "XT host";
			ClientSize = new Size(560, 420);
			Menu = new MainMenu(new[] {
				new MenuItem("&Tools", new[] {
					new MenuItem("&Options...", (s, e) => Panel.DisplayOptions()),
					new MenuItem("Take &AutoScan snapshot", (s, e) => Panel.TakeAutoScanSnapshot()),
					new MenuItem("&Tiled AutoScan", (s, e) => Panel.DisplayAutoScanTiledForm()) }) });
			Panel = new UserControlObserveTools1(this);
			Panel.Location = new Point(8, 8);
			Ruler = new RulerControl();
			Ruler.Location = new Point(344, 8);
			Controls.Add(Panel);
			Controls.Add(Ruler);
			Controls.Add(StatusBar);
			api.AutoBrightnessDone += Panel.SetBrightness;
			Load += (s, e) => Panel.UserLogin();
			FormClosing += (s, e) => { Panel.UserLogoff(); if (Recorder.Running) Recorder.Stop(); };
		}

		/// <summary>How the plug-ins reach the main program.</summary>
		public P3api GetApiInterface(int version) { return api; }

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			DateTime now = DateTime.Now;
			Panel.panel1_ProcMouseWheelEvent(e.Delta / 120, (now - lastWheel).TotalSeconds);
			lastWheel = now;
		}

		/// <summary>The main program's part of the panel's notifications.</summary>
		private void OnParentNotified(userControlClicks click, userControlTypes source, object value)
		{
			switch (click)
			{
				case userControlClicks.conSnapImage:
					using (Bitmap frame = api.SaveImage(0, 0))
						api.image.SaveImageToFile((string)value, frame, api.GetImagePropValues());
					break;
				case userControlClicks.conScaleObjective: Panel.UpdateControl(); break;	// the new zoom
				case userControlClicks.conTakeMovie:	// each notice toggles the recorder
					string error;
					if (Recorder.Running) Recorder.Stop();
					else if (!Recorder.Start((string)value, out error)) api.UpdateStatusBarLog("Movie: " + error);
					api.AviRunning = Recorder.Running;
					break;
				// The Static Image window's tool choices become the shared drawing tool.
				case userControlClicks.PANTOOL: api.SetDrawingTool(drawingTool.PANTOOL); break;
				case userControlClicks.FREEHANDTOOL: api.SetDrawingTool(drawingTool.FREEHAND); break;
				case userControlClicks.CIRCLETOOL: api.SetDrawingTool(drawingTool.CIRCLE); break;
				case userControlClicks.CAPTURELINETOOL: api.SetDrawingTool(drawingTool.CUTARROW); break;
				case userControlClicks.CAPTURESPOTTOOL: api.SetDrawingTool(drawingTool.LASERSPOT); break;
				case userControlClicks.SELECTIONTOOL: api.SetDrawingTool(drawingTool.SELECTIONTOOL); break;
				case userControlClicks.ERASETOOL: api.SetDrawingTool(drawingTool.ERASER); break;
				case userControlClicks.RULERTOOL: api.SetDrawingTool(drawingTool.RULER); break;
			}
		}

		[STAThread]
		public static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			string data = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
			Application.Run(new MainForm(data));
		}
	}
}
