using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using FileManager;
using P3API;
using XTAutoScan;
using XTAutoScanManagedLib;
using Xunit;

namespace XT.Tests
{
	/// <summary>The tiled AutoScan window, opened as the panel does after the licence check.</summary>
	public class TiledAutoScanTests
	{
		const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
		static object Call(object o, string name, params object[] args) { return o.GetType().GetMethod(name, Any).Invoke(o, args); }
		static void Click(object o, string handler) { Call(o, handler, null, EventArgs.Empty); }
		static void Set(object o, string name, object v) { o.GetType().GetField(name, Any).SetValue(o, v); }
		static T F<T>(object o, string name) { return Host.Field<T>(o, name); }
		static MouseEventArgs At(int x, int y) { return new MouseEventArgs(MouseButtons.Left, 1, x, y, 0); }

		sealed class Win : IDisposable
		{
			public XTHost.MainForm Host0;
			public P3api Api;
			public XTAutoScanTiledSetting Form;
			public List<string> Boxes = new List<string>();
			public Action TileOpened;
			readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
			public Win()
			{
				Host0 = Host.Start();
				Api = Host0.GetApiInterface(1);
				Form = new XTAutoScanTiledSetting(Host0, Api);
				Form.Show();
				Host.Pump();
				timer.Tick += (s, e) => AnswerBoxes();
				timer.Start();
			}
			public XTAutoScanTiledForm Xaf { get { return F<XTAutoScanTiledForm>(Form, "XAF"); } }
			public TiledAutoScanSerializer Record { get { return F<TiledAutoScanSerializer>(Form, "TiledAutoScan"); } }
			public string Folder { get { return F<string>(Form, "ImageFolder"); } }
			public CheckedListBox List { get { return F<CheckedListBox>(Form, "checkedListBoxRegions"); } }

			/// <summary>Closes the message boxes. libgdiplus neither writes nor reads the XT header tags,
			/// so XAF's GetImageInfo finds none and warns for each tile it opens; while that warning is
			/// up, XAF gets the values the tile's header holds (scale, stage point of its top-left pixel).</summary>
			void AnswerBoxes()
			{
				foreach (Form f in new ArrayList(Application.OpenForms))
				{
					if (!f.GetType().FullName.Contains("MessageBox")) continue;
					string text = F<string>(f, "msgbox_text");
					if (text.Contains("valid Drasazo"))
					{
						TiledAutoScanSerializer r = Record;
						TileRecord t = r.Tiles.Find(x => x.File == Path.GetFileName(F<string>(Xaf, "ImageFilename")));
						float scale = Api.CameraScale();
						Set(Xaf, "ImageScale", scale);
						Set(Xaf, "_AreaScale", scale * scale);
						Set(Xaf, "ImageX", t.CenterX - r.TileWidth / 2);
						Set(Xaf, "ImageY", t.CenterY - r.TileHeight / 2);
						Set(Xaf, "XTValidImage", true);
						if (TileOpened != null) TileOpened();
					}
					else Boxes.Add(text);
					f.DialogResult = DialogResult.OK;
					f.Close();
				}
			}
			public void WaitIdle()
			{
				var sw = Stopwatch.StartNew();
				do { Application.DoEvents(); Thread.Sleep(20); } while (Form.ProcessRunning && sw.Elapsed.TotalSeconds < 120);
				Host.WaitForThreads(Form, Threads);
				Assert.False(Form.ProcessRunning);
			}
			/// <summary>Trains cells.pxp on a camera frame, drags a 2x2-tile area and picks the file.</summary>
			public void Prepare()
			{
				string folder = Path.Combine(Api.files.StudyFolder, "TrainingFiles"), img = Path.Combine(folder, "frame.png");
				Directory.CreateDirectory(folder);
				Api.hardware.StageX = 16600; Api.hardware.StageY = 10200;
				var roi = new ArrayList(); var bck = new ArrayList();
				using (Bitmap frame = Api.SaveImage(0, 0))
				{
					frame.Save(img, ImageFormat.Png);
					for (int y = 0; y < frame.Height; y += 5)
						for (int x = 0; x < frame.Width; x += 5)
						{
							Color c = frame.GetPixel(x, y);
							if (c.B > c.G + 60 && c.R < 150 && roi.Count < 40) roi.Add(new XTPoint(x, y));
							else if (c.R > 225 && c.G > 215 && bck.Count < 40) bck.Add(new XTPoint(x, y));
						}
				}
				var ps = new ManagedPixelSetting { ImageFile = img, TrainingFile = Path.Combine(folder, "cells.pxp"), iAreaInfluence = 1, iMinROISize = 40, fNumMode = 1 };
				Assert.True(new ManagedAutoScan().DoPixelProcessing(ps, bck, roi));
				Drag(100, 80, 200, 160);
				F<TabControl>(Form, "tabControl1").SelectedIndex = 1;
				ComboBox files = F<ComboBox>(Form, "cbxScanTrainingFiles");
				files.SelectedIndex = files.Items.IndexOf("cells.pxp");
			}
			public void Drag(int x0, int y0, int x1, int y1)
			{
				Call(Form, "pictureBoxRoadmap1_MouseDown", null, At(x0, y0));
				Call(Form, "pictureBoxRoadmap1_MouseMove", null, At((x0 + x1) / 2, (y0 + y1) / 2));
				Call(Form, "pictureBoxRoadmap1_MouseUp", null, At(x1, y1));
			}
			public void Scan()
			{
				Click(Form, "buttonScan_Click");
				WaitIdle();
			}
			public int Captured()
			{
				int n = 0;
				foreach (DrawingItems.DrawingItem di in Api.captureGroup.Groups[Api.captureGroup.AutoScanCaptureGroupIndex]) if (di.Captured) n++;
				return n;
			}
			static readonly string[] Threads = { "ProcessThread", "HarvestThread", "AutoscanThread" };
			public void Dispose()
			{
				Host.WaitForThreads(Form, Threads);
				timer.Stop();
				Form.Close();
				Host0.Close();
			}
		}

		[Fact]
		public void OverviewShowsSlideAndSelectsAreaByDraggingOrWholeCap()
		{
			using (var w = new Win())
			{
				PictureBox ov = F<PictureBox>(w.Form, "pictureBoxRoadmap1");
				Assert.Equal(new Size(400, 300), ov.Image.Size);
				ov.Refresh();
				Assert.Equal(new Rectangle(200, 150, 60, 60), F<Rectangle>(w.Form, "CapLocation"));

				// Dragged from bottom-right to top-left: 5000 x 4000 um, 2 x 2 fields of the 2x objective.
				w.Drag(200, 160, 100, 80);
				var p0 = PointF.Empty; var p1 = PointF.Empty; int cols = 0, rows = 0; float dx = 0, dy = 0;
				Func<bool> area = () => w.Api.GetSelectedAreaInfo(1, F<Point>(w.Form, "selectionStartPoint"), F<Point>(w.Form, "selectionLastPoint"), ref p0, ref p1, false, ref cols, ref rows, ref dx, ref dy);
				Assert.True(area());
				Assert.Equal(new[] { 15000f, 9000f, 20000f, 13000f, 2, 2, 3200, 2400 }, new[] { p0.X, p0.Y, p1.X, p1.Y, cols, rows, dx, dy });
				w.Api.hardware.TurretSlot = 3;     // 10x: 640 x 480 um fields
				Assert.True(area());
				Assert.Equal(new[] { 8, 9 }, new[] { cols, rows });
				w.Api.hardware.TurretSlot = 1;

				// Whole cap: the square around the cap (radius 3000 um), 2 x 3 fields.
				F<RadioButton>(w.Form, "radioButtonWholeCap").Checked = true;
				Assert.True(area());
				Assert.Equal(new[] { 17000f, 9500f, 2, 3 }, new[] { p0.X, p0.Y, cols, rows });

				// A click without a drag selects nothing; with "move stage" it moves the stage there.
				w.Drag(50, 50, 50, 50);
				Assert.False(F<RadioButton>(w.Form, "radioButtonWholeCap").Checked);
				Assert.False(area());
				F<CheckBox>(w.Form, "checkBoxOverviewMoveStage").Checked = true;
				Call(w.Form, "pictureBoxRoadmap1_MouseDown", null, At(300, 200));
				Assert.Equal(new[] { 25000f, 15000f }, new[] { w.Api.hardware.StageX, w.Api.hardware.StageY });
				Click(w.Form, "buttonOverviewGetSlide_Click");
				Assert.Empty(w.Boxes);
			}
		}

		[Fact]
		public void ScanTakesEachTileClassifiesItAndRecordsItInTheXml()
		{
			using (var w = new Win())
			{
				w.Prepare();
				// A texture file of the same name enables its option; the user turns it off.
				File.WriteAllText(Path.Combine(w.Api.files.StudyFolder, "TrainingFiles", "cells.sip"), "");
				ComboBox files = F<ComboBox>(w.Form, "cbxScanTrainingFiles");
				files.SelectedIndex = 0;
				files.SelectedIndex = files.Items.IndexOf("cells.pxp");
				CheckBox texture = F<CheckBox>(w.Form, "checkBoxScanDoSubImage");
				Assert.True(texture.Enabled && texture.Checked && F<CheckBox>(w.Form, "checkBoxScanDoPixel").Checked);
				Assert.False(F<CheckBox>(w.Form, "checkBoxScanDoObject").Enabled);
				texture.Checked = false;
				F<TextBox>(w.Form, "textBoxScanMaxROI").Text = "5";
				F<TextBox>(w.Form, "textBoxScanMaxROIArea").Text = "40000";     // um2, held on the window's first scan
				int ui = Thread.CurrentThread.ManagedThreadId; bool offUi = false;
				F<PictureBox>(w.Form, "pictureBoxTiledImage").Invalidated += (s, e) => offUi |= Thread.CurrentThread.ManagedThreadId != ui;

				w.Scan();
				Assert.False(offUi);            // the tile preview is replaced on the window's own thread
				Assert.Empty(w.Boxes);
				Assert.Equal(new[] { "4", "0", "Completed." }, new[] { F<Label>(w.Form, "labelTiledTotal").Text, F<Label>(w.Form, "labelTiledLeft").Text, F<Label>(w.Form, "labelTiledTime").Text });
				TiledAutoScanSerializer saved;
				using (var s = File.OpenRead(w.Folder + w.Record.ScanName + ".xml"))
					saved = (TiledAutoScanSerializer)new XmlSerializer(typeof(TiledAutoScanSerializer)).Deserialize(s);
				Assert.Equal(1, saved.Completed);
				Assert.Equal(new[] { 2, 2 }, new[] { saved.Cols, saved.Rows });
				// Serpentine order: column 0 downwards, column 1 upwards; regions numbered on in that order.
				int next = 0;
				foreach (var cr in new[] { new[] { 0, 0 }, new[] { 0, 1 }, new[] { 1, 1 }, new[] { 1, 0 } })
				{
					TileRecord t = saved.Tiles.Find(x => x.Col == cr[0] && x.Row == cr[1]);
					Assert.Equal(string.Format("{0}_C{1}_R{2}.bmp", saved.ScanName, cr[0], cr[1]), t.File);
					Assert.True(File.Exists(w.Folder + t.File));
					Assert.Equal(1, t.Scanned);
					Assert.Equal(next, t.FirstRegion);
					Assert.InRange(t.RegionCount, 1, 5);
					Assert.True(t.Z > 0);
					next += t.RegionCount;
				}
				Assert.Equal(next, w.Form.ALLRegionsFound.Count);
				foreach (ManagedRegion r in w.Form.ALLRegionsFound) Assert.InRange(r.Size, 1, 40000);
				Assert.Equal(next, w.Api.captureGroup.Groups[w.Api.captureGroup.AutoScanCaptureGroupIndex].Count);
				// The last tile (1, 0) is on screen with its regions listed; the stage is at its centre.
				TileRecord last = saved.Tiles.Find(x => x.Col == 1 && x.Row == 0);
				Assert.Equal(last.RegionCount, w.List.Items.Count);
				Assert.Contains(last.File, w.Xaf.Text);
				Assert.True(w.Xaf.Visible);
				Assert.Equal(new[] { last.CenterX, last.CenterY }, new[] { w.Api.hardware.StageX, w.Api.hardware.StageY });
				Assert.True(w.Api.hardware.HeartBeat);
				// A tile file gone, then one that cannot be read: what is shown can still be drawn on.
				Size tile = w.Xaf.GetTileImage().Size;
				Call(w.Form, "OpenImageFile", w.Folder + "gone.bmp");
				w.Xaf.ClearAllOverlays();
				Assert.Equal(tile, w.Xaf.GetTileImage().Size);
				File.WriteAllText(w.Folder + "bad.bmp", "");
				Call(w.Form, "OpenImageFile", w.Folder + "bad.bmp");
				Image shown = w.Xaf.GetTileImage();
				Assert.True(shown == null || shown.Width == tile.Width);
			}
		}

		[Fact]
		public void TiledImageTabShowsTilesChecksRegionsCopiesAndHarvestsThem()
		{
			using (var w = new Win())
			{
				w.Prepare();
				F<RadioButton>(w.Form, "rbtScanUVcut").Checked = true;   // regions get tacking spots
				w.Scan();
				TileRecord t10 = w.Record.Tiles.Find(x => x.Col == 1 && x.Row == 0), t00 = w.Record.Tiles.Find(x => x.Col == 0 && x.Row == 0);
				Click(w.Form, "buttonRegionSelAll_Click");       // every region of the tile on screen (1, 0)
				Assert.Equal(t10.RegionCount, w.List.CheckedItems.Count);

				// Click tile (0, 0): it is shown with its regions, the stage goes to it and refocuses.
				Call(w.Form, "pictureBoxTiledImage_MouseDown", null, At(10, 10));
				Assert.Equal(t10.RegionCount, t10.SelectedRegions);
				Assert.Equal(t00.RegionCount, w.List.Items.Count);
				Assert.Empty(w.List.CheckedItems);
				Assert.Contains(t00.File, w.Xaf.Text);
				Assert.Equal(new[] { t00.CenterX, t00.CenterY, t00.Z }, new[] { w.Api.hardware.StageX, w.Api.hardware.StageY, w.Api.hardware.FocusZ });
				// A click on a region of the tile checks it; Select all / Unselect; then a check in the list.
				XTPoint p = (XTPoint)((ManagedRegion)w.Form.ALLRegionsFound[t00.FirstRegion]).points[0];
				Call(w.Xaf, "pictureBox1_MouseDown", null, At(p.x, p.y));
				Assert.True(w.List.GetItemChecked(0) && ((ManagedRegion)w.Form.ALLRegionsFound[t00.FirstRegion]).Selected);
				Click(w.Form, "buttonRegionSelAll_Click");
				Assert.Equal(t00.RegionCount, w.List.CheckedItems.Count);
				Click(w.Form, "buttonRegionUnSel_Click");
				Assert.Empty(w.List.CheckedItems);
				w.List.SelectedIndex = -1;          // a click on row 0 checks it and selects it
				w.List.SetItemChecked(0, true);
				w.List.SelectedIndex = 0;
				Assert.True(((ManagedRegion)w.Form.ALLRegionsFound[t00.FirstRegion]).Selected);
				int selected = t10.RegionCount + 1;

				// Copy: the selected regions of both tiles go to the active group, in stage microns.
				w.Api.captureGroup.ActiveCaptureGroupIndex = 2;
				Click(w.Form, "buttonRegionsCopyCG_Click");
				ArrayList copied = w.Api.captureGroup.Groups[2];
				Assert.Equal(selected, copied.Count);
				RectangleF area = new RectangleF(w.Record.StartX, w.Record.StartY, 2 * w.Record.TileWidth, 2 * w.Record.TileHeight);
				foreach (DrawingItems.DrawingItem di in copied)
					foreach (PointF q in di.Primitive.Points)
					{
						Assert.True(area.Contains(q));      // and within the item's own corners, whatever its tile
						Assert.InRange(q.X, di.Primitive.StartBoundary.X, di.Primitive.EndBoundary.X);
						Assert.InRange(q.Y, di.Primitive.StartBoundary.Y, di.Primitive.EndBoundary.Y);
					}

				// Harvest cuts and captures the checked regions of every tile, the one on screen too.
				Click(w.Form, "buttonRegionsHarvest_Click");
				w.WaitIdle();
				Assert.Equal(new object[] { "cut", "capture", "cut", "capture" }, Array.ConvertAll(w.Api.LaserLog.ToArray(), e => (object)((string)e).Split(' ')[0]));
				Assert.Equal(selected, w.Captured());
				Assert.Equal("Completed.", F<Label>(w.Form, "labelTiledTime").Text);
				Assert.Empty(w.Boxes);
			}
		}

		[Fact]
		public void AbortStopsTheScanBetweenTilesAndLeavesNoAbortForTheNextHarvest()
		{
			using (var w = new Win())
			{
				w.Prepare();
				bool closed = true;
				w.TileOpened = () =>
				{
					w.TileOpened = null;
					Call(w.Form, "XTAutoScanTiledSetting_KeyPress", null, new KeyPressEventArgs((char)27));
					w.Form.Close();                     // refused while the scan runs
					closed = w.Form.IsDisposed;
				};
				w.Scan();
				Assert.False(closed);
				Assert.Equal("Aborted.", F<Label>(w.Form, "labelTiledTime").Text);
				Assert.Single(Directory.GetFiles(w.Folder, "*.bmp"));
				TiledAutoScanSerializer saved;
				using (var s = File.OpenRead(w.Folder + w.Record.ScanName + ".xml"))
					saved = (TiledAutoScanSerializer)new XmlSerializer(typeof(TiledAutoScanSerializer)).Deserialize(s);
				Assert.Equal(0, saved.Completed);
				Assert.True(w.Api.hardware.HeartBeat);

				// An abort (Abort button, main window's Escape) stops a harvest before its first tile,
				// and only that harvest.
				Click(w.Form, "buttonRegionSelAll_Click");
				w.Api.PressEscape();
				Click(w.Form, "buttonTileStop_Click");
				Click(w.Form, "buttonRegionsHarvest_Click");
				w.WaitIdle();
				Assert.Equal("Aborted.", F<Label>(w.Form, "labelTiledTime").Text);
				Assert.Empty(w.Api.LaserLog);
				Click(w.Form, "buttonRegionsHarvest_Click");
				w.WaitIdle();
				Assert.Equal("Completed.", F<Label>(w.Form, "labelTiledTime").Text);
				Assert.Equal(w.List.Items.Count, w.Captured());
				// A click on a tile that was never scanned leaves the stage where it is.
				float[] stage = { w.Api.hardware.StageX, w.Api.hardware.StageY };
				Call(w.Form, "pictureBoxTiledImage_MouseDown", null, At(110, 10));
				Assert.Equal(stage, new[] { w.Api.hardware.StageX, w.Api.hardware.StageY });
				// An analysis file gone while a scan runs is reported, and the scan still ends.
				w.TileOpened = () => { w.TileOpened = null; File.Delete(Path.Combine(w.Api.files.StudyFolder, "TrainingFiles", "cells.pxp")); };
				w.Scan();
				Assert.Contains(w.Boxes, b => b.Contains("another analysis file"));
				Assert.Equal("Completed.", F<Label>(w.Form, "labelTiledTime").Text);
			}
		}

		[Fact]
		public void BadNumberInMaxRoiBoxesDoesNotLockTheWindow()
		{
			using (var w = new Win())
			{
				F<TextBox>(w.Form, "textBoxScanMaxROIArea").Text = "ten";
				Exception ex = Record.Exception(() => Click(w.Form, "buttonScan_Click"));
				Host.Pump();
				Assert.Null(ex);
				Assert.False(w.Form.ProcessRunning);
				Assert.Contains(w.Boxes, b => b.Contains("number"));
				Assert.True(w.Api.AutoScanOpened);
				w.Form.Close();
				Assert.True(w.Form.IsDisposed);
				Assert.False(w.Api.AutoScanOpened);
			}
		}
	}
}
