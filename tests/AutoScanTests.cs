/*
 * Drives the AutoScan window and its settings sheet by calling their private handlers through
 * reflection, then checks the lists, files, capture groups and laser log that those handlers leave
 * behind. Each test builds an AS, which starts the host, saves a camera frame or a drawn image,
 * opens the window with its message boxes answered, and takes the sheet from the window's XAS
 * field. After each button click the helpers wait on the window's processThread, so background
 * work ends before the next assertion. Most tests run a pixel learn first, because the texture,
 * morphology, region and harvest steps work on the regions it finds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using CommonTypesParms;
using DrawingItems;
using P3API;
using XTAutoScan;
using XTAutoScanManagedLib;
using Xunit;

namespace XT.Tests
{
	/// <summary>The AutoScan window and its settings sheet, opened as DisplayAutoScanForm does after
	/// the licence check (which the stand-in always refuses).</summary>
	public class AutoScanTests
	{
		/// <summary>
		/// Reaches private and public instance members by name for Set and Call; if a member is
		/// renamed, GetField or GetMethod returns null and the test fails with a
		/// NullReferenceException.
		/// </summary>
		const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;

		/// <summary>One open AutoScan window on a camera frame (or a drawn image).</summary>
		class AS : IDisposable
		{
			/// <summary>
			/// H is the started host and Api its interface 1; F is the window under test and S is
			/// its settings sheet, read from F's XAS field once the window is shown.
			/// </summary>
			public XTHost.MainForm H; public P3api Api; public XTAutoScanForm F; public XTAutoScanSetting S;
			/// <summary>
			/// Img is the image path given to the window, Train the TrainingFiles folder under the
			/// study folder, and OpenMsgs the message box texts answered while the window opened.
			/// </summary>
			public string Img, Train; public List<string> OpenMsgs;
			/// <summary>
			/// With draw null the camera frame is saved as frame.jpg; otherwise the frame is
			/// cleared, drawn on and saved as drawn.png. header false leaves the header fields
			/// unset, and pre names empty files written to Train before the window lists them.
			/// </summary>
			public AS(Action<Graphics> draw = null, bool header = true, string[] pre = null)
			{
				H = Host.Start(); Api = H.GetApiInterface(1);
				Train = Path.Combine(Api.files.StudyFolder, "TrainingFiles");
				// Without pre the folder is not made here, so the first test's check that it
				// exists is a check on the window.
				if (pre != null) Directory.CreateDirectory(Train);
				foreach (string n in pre ?? new string[0]) File.WriteAllText(Path.Combine(Train, n), "");
				Img = Path.Combine(Api.files.DataFolder, draw == null ? "frame.jpg" : "drawn.png");
				// Read before saving: scale, stagex and stagey are reused below for the header
				// fields and for AreaScale.
				ImagePropValues v = Api.GetImagePropValues();
				using (Bitmap f = Api.SaveImage(0, 0))
				{
					// The clear colour matches the brush of TwoColours' hole, so the hole reads as
					// background.
					if (draw != null) using (Graphics g = Graphics.FromImage(f)) { g.Clear(Color.FromArgb(235, 225, 230)); draw(g); }
					Api.image.SaveImageToFile(Img, f, v);
				}
				// The window is built and shown inside AnswerMessageBoxes, so the warnings it
				// raises while opening are answered and recorded in OpenMsgs.
				OpenMsgs = Host.AnswerMessageBoxes(() => { F = new XTAutoScanForm(Api, Img); F.Show(); });
				S = Host.Field<XTAutoScanSetting>(F, "XAS");
				// libgdiplus does not read the header tags back: set what GetImageInfo reads from them.
				if (header) { Set(F, "ImageScale", v.scale); Set(F, "ImageX", v.stagex); Set(F, "ImageY", v.stagey); Set(F, "XTValidImage", true); F.AreaScale = v.scale * v.scale; }
			}
			/// <summary>
			/// Waits for processThread first so no background work touches a closed form; F is
			/// closed only if a test has not already disposed it.
			/// </summary>
			public void Dispose() { Host.WaitForThreads(F, "processThread"); if (!F.IsDisposed) F.Close(); H.Close(); }
			public static void Set(object o, string n, object v) { o.GetType().GetField(n, Any).SetValue(o, v); }
			/// <summary>
			/// Handlers are invoked with the given arguments, usually a null sender and empty event
			/// args.
			/// </summary>
			public static object Call(object o, string m, params object[] a) { return o.GetType().GetMethod(m, Any).Invoke(o, a); }
			/// <summary>
			/// Reads a named field of the sheet, mostly one of its controls.
			/// </summary>
			public T C<T>(string n) { return Host.Field<T>(S, n); }
			/// <summary>Clicks a button of the sheet, answering its message boxes.</summary>
			public List<string> Btn(string n, DialogResult answer = DialogResult.OK)
			{
				// The wait for processThread happens inside the answered scope, so message boxes
				// raised by the background work are also captured and answered.
				return Host.AnswerMessageBoxes(() => { Call(S, n + "_Click", null, EventArgs.Empty); Host.WaitForThreads(F, "processThread"); }, answer);
			}
			public List<string> Mouse(int x, int y, MouseButtons b = MouseButtons.Left)
			{
				// A single mouse-down at image coordinates x,y on the picture box; the right
				// button leads to the context menus.
				return Host.AnswerMessageBoxes(() => Call(F, "pictureBox1_MouseDown", null, new MouseEventArgs(b, 1, x, y, 0)));
			}
			/// <summary>Right click; when it opens the context menu, picks its item. (Mono runs the menu
			/// modally and no timer reaches it, so the menu is emptied as it pops up.)</summary>
			public bool Menu(int x, int y, string menu, string item)
			{
				// Both the menu and its item are window fields looked up by name.
				var cm = Host.Field<ContextMenu>(F, menu); var mi = Host.Field<MenuItem>(F, item);
				bool shown = false;
				// Emptying the menu as it pops up lets the modal popup return at once. The item is
				// put back in the finally block and is clicked only when the popup fired. When the
				// right click hits nothing, the popup does not fire and Menu returns false.
				EventHandler h = (s, e) => { shown = true; cm.MenuItems.Clear(); };
				cm.Popup += h;
				try { Mouse(x, y, MouseButtons.Right); } finally { cm.Popup -= h; if (shown) cm.MenuItems.Add(mi); }
				if (shown) mi.PerformClick();
				return shown;
			}
			/// <summary>
			/// Setting SelectedTab runs the sheet's page-change handling; TabTo does the same but
			/// answers Yes to any prompt it raises.
			/// </summary>
			public void Tab(string page) { C<TabControl>("tabControl1").SelectedTab = C<TabPage>(page); }
			public List<string> TabTo(string page) { return Host.AnswerMessageBoxes(() => Tab(page), DialogResult.Yes); }
			/// <summary>
			/// Reads an ArrayList field of the window, such as PointsROI or MgdObjRegions.
			/// </summary>
			public ArrayList L(string n) { return Host.Field<ArrayList>(F, n); }
			public CheckedListBox List { get { return C<CheckedListBox>("checkedListBoxRegions"); } }
			/// <summary>Pixel learn of cells: ROI clicks on purple cells, background on the slide.</summary>
			public List<string> PixelLearn(string name, int[] roi, int[] bck, DialogResult answer = DialogResult.OK)
			{
				// Index 0 is the prompt entry, as the first test shows; choosing index 1 moves the
				// sheet to the PixelTrain page.
				C<ComboBox>("cbxScanTrainingFiles").SelectedIndex = 1; // <Create New>
				C<RadioButton>("rbtPixelROI").Checked = true;
				// roi and bck are flat x,y pairs; an odd length would index past the end.
				for (int i = 0; i < roi.Length; i += 2) Mouse(roi[i], roi[i + 1]);
				C<RadioButton>("rbtPixelBCK").Checked = true;
				for (int i = 0; i < bck.Length; i += 2) Mouse(bck[i], bck[i + 1]);
				C<TextBox>("textBoxPixTraining").Text = name;
				return Btn("buttonPixelLearn", answer);
			}
			/// <summary>
			/// Uses the Cells and Slide clicks, which fit the camera frame rather than a drawn
			/// image.
			/// </summary>
			public List<string> CellLearn(string name) { return PixelLearn(name, Cells, Slide); }
		}
		/// <summary>
		/// Four ROI clicks and four background clicks, each given as x then y.
		/// </summary>
		static readonly int[] Cells = { 82, 120, 300, 47, 348, 341, 402, 131 }, Slide = { 550, 420, 100, 250, 500, 60, 250, 400 };

		[Fact]
		public void OpenImageReadsTitleAndListsTrainingFiles()
		{
			using (var a = new AS())
			{
				Assert.Equal("AutoScanXT Form [" + a.Img + "]", a.F.Text);
				Assert.True(a.Api.AutoScanOpened);
				Assert.True(Directory.Exists(a.Train));
				// Under Mono the header is not read back, so the window warns as its code does.
				Assert.Contains(a.OpenMsgs, m => m.Contains("not a valid Drasazo XT image"));
				// No training files exist yet, so only the prompt and <Create New> are listed.
				Assert.Equal(new[] { "Select Saved file, or <Create New>", "<Create New>" }, Items(a.C<ComboBox>("cbxScanTrainingFiles")));
				// The sheet's Open button passes the chosen file to OpenImageFile: new title, no clicks of the old image.
				a.C<ComboBox>("cbxScanTrainingFiles").SelectedIndex = 1;
				// One ROI click on the first image; the empty PointsROI after opening the copy
				// shows that the new image drops it.
				a.Mouse(82, 120);
				string other = Path.Combine(a.Api.files.DataFolder, "other.png");
				File.Copy(a.Img, other);
				Host.AnswerMessageBoxes(() => a.F.OpenImageFile(other));
				Assert.Equal("AutoScanXT Form [" + other + "]", a.F.Text);
				Assert.Empty(a.L("PointsROI"));
			}
		}

		[Fact]
		public void PixelPageClicksRemoveClearAndLearn()
		{
			using (var a = new AS())
			{
				a.C<ComboBox>("cbxScanTrainingFiles").SelectedIndex = 1;
				// Choosing <Create New> switches the sheet to pixel training.
				Assert.Equal(AutoScanSetPage.PixelTrain, a.F.CurrentSettingPage);
				a.Mouse(82, 120);
				a.C<RadioButton>("rbtPixelBCK").Checked = true;
				a.Mouse(550, 420); a.Mouse(100, 250);
				// The ROI click came before the radio switch; both later clicks go to background.
				Assert.Single(a.L("PointsROI")); Assert.Equal(2, a.L("PointsBKG").Count);
				// Right click just outside the area of influence (3 px) finds nothing; inside it, the menu removes that click.
				Assert.False(a.Menu(86, 120, "contextMenuPixel", "menuItemPixelRemovePoint"));
				// 86,120 is 4 px right of the ROI click at 82,120; 84,121 is 2 px right and 1 px
				// down, so it is inside.
				Assert.True(a.Menu(84, 121, "contextMenuPixel", "menuItemPixelRemovePoint"));
				Assert.Empty(a.L("PointsROI"));
				// The radio is still on background, and the assertion shows that the background
				// clicks are gone.
				a.Btn("buttonPixelClear");
				Assert.Empty(a.L("PointsBKG"));
				// No name: refused.
				Assert.Contains("You have not specified an analysis file.", a.Btn("buttonPixelLearn"));
				a.CellLearn("cells.any");
				// The extension typed by the user is replaced: cells.any is saved as cells.pxp.
				Assert.Equal("cells.pxp", a.C<TextBox>("textBoxPixTraining").Text);
				string pxp = Path.Combine(a.Train, "cells.pxp");
				Assert.True(File.Exists(pxp));
				// A successful learn fills the region list with at least ten entries and moves the
				// sheet to the ROI list, with five pages shown.
				Assert.True(a.List.Items.Count >= 10);
				Assert.Equal("tabPageROIList", a.C<TabControl>("tabControl1").SelectedTab.Name);
				Assert.Equal(5, a.C<TabControl>("tabControl1").TabPages.Count);
				// The same name again asks before overwriting; No leaves the file alone.
				File.WriteAllText(pxp, "kept");
				a.Tab("tabPagePixelSetup");
				Assert.Contains("The analysis file already exists. Do you want to proceed?", a.Btn("buttonPixelLearn", DialogResult.No));
				Assert.Equal("kept", File.ReadAllText(pxp));
				// The refused learn leaves no process marked as running.
				Assert.False(a.S.ProcessRunning);
			}
		}

		/// <summary>A purple ring (with a hole) and disc, and an orange square, on a pale background.</summary>
		static void TwoColours(Graphics g)
		{
			// Ring bounds are 40..199 by 60..219 and disc bounds 300..349 by 100..149; the hole is
			// 90..149 and the orange square 420..569 by 60..209.
			using (var p = new SolidBrush(Color.FromArgb(110, 40, 140)))
			{
				g.FillEllipse(p, 40, 60, 160, 160); g.FillEllipse(p, 300, 100, 50, 50);
			}
			using (var bg = new SolidBrush(Color.FromArgb(235, 225, 230))) g.FillEllipse(bg, 90, 110, 60, 60);
			using (var o = new SolidBrush(Color.FromArgb(240, 150, 40))) g.FillRectangle(o, 420, 60, 150, 150);
		}
		/// <summary>
		/// Ring clicks lie 70 px from the ring's centre at 120,140: inside its 80 px radius,
		/// outside the 30 px hole. NotRing has two background points and two orange ones.
		/// </summary>
		static readonly int[] Ring = { 50, 140, 120, 70 }, NotRing = { 20, 20, 300, 300, 490, 130, 450, 90 };

		[Fact]
		public void LearnOnTwoColoursFindsTheRoiColourAndScanLimitsFollowTheScanPage()
		{
			using (var a = new AS(TwoColours))
			{
				a.PixelLearn("two", Ring, NotRing);
				// Boxes are inclusive, so the ring's end is 40+160-1 = 199.
				Assert.Equal(new[] { "40,60 199,219", "300,100 349,149" }, Boxes(a));
				// Scan page: the learned file is chosen again; it has no texture or morphology file.
				Assert.Contains(a.TabTo("tabPageScan"), m => m.Contains("Have you completed the learning process?"));
				Assert.Equal("two.pxp", a.C<ComboBox>("cbxScanTrainingFiles").Text);
				Assert.False(a.C<CheckBox>("checkBoxScanDoSubImage").Enabled || a.C<CheckBox>("checkBoxScanDoObject").Enabled);
				// A maximum of one region keeps only the ring's box, as the next assertion shows.
				a.C<TextBox>("textBoxScanMaxROI").Text = "1";
				a.Btn("buttonScan");
				Assert.Equal(new[] { "40,60 199,219" }, Boxes(a));
				// Max area in square microns (5 um per pixel here): 100000 um2 = 4000 px keeps only the disc.
				a.C<TextBox>("textBoxScanMaxROI").Text = "0";
				// 100000 / 25 = 4000 px. The ring covers about 20106 - 2827 = 17279 px and is
				// dropped; the disc covers about 1963 px and stays.
				a.C<TextBox>("textBoxScanMaxROIArea").Text = "100000";
				a.Btn("buttonScan");
				Assert.Equal(new[] { "300,100 349,149" }, Boxes(a));
				a.C<TextBox>("textBoxScanMaxROIArea").Text = "0";
				a.C<CheckBox>("checkBoxGetHoles").Checked = true;
				a.Btn("buttonScan");
				// The third entry is the ring's hole, marked through a nonzero RegionBelongTo.
				Assert.Equal(3, a.List.Items.Count);
				Assert.Contains(a.L("MgdObjRegions").ToArray(), r => ((ManagedRegion)r).RegionBelongTo != 0);
			}
		}

		static string[] Boxes(AS a)
		{
			var r = new List<string>();
			// Formats each region as "topx,topy endx,endy" and checks that the list box holds the
			// same number of entries.
			foreach (ManagedRegion m in a.L("MgdObjRegions")) r.Add(m.topPoint.x + "," + m.topPoint.y + " " + m.endPoint.x + "," + m.endPoint.y);
			Assert.Equal(r.Count, a.List.Items.Count);
			return r.ToArray();
		}
		/// <summary>
		/// Clicks each vertex in turn, then the double click closes the polygon under the radio's
		/// current class.
		/// </summary>
		static void Poly(AS a, params int[] xy)
		{
			for (int i = 0; i < xy.Length; i += 2) a.Mouse(xy[i], xy[i + 1]);
			AS.Call(a.F, "pictureBox1_DoubleClick", null, EventArgs.Empty);
		}

		[Fact]
		public void TexturePagePolygonsRemoveClearAndLearn()
		{
			using (var a = new AS())
			{
				a.CellLearn("cells");
				a.Tab("tabPageSubImage");
				Assert.Equal(AutoScanSetPage.SubImageTrain, a.F.CurrentSettingPage);
				Poly(a, 58, 96, 106, 96, 106, 146, 58, 146);
				Poly(a, 10, 10);                         // two points at most: dropped
				a.C<RadioButton>("rbtSubImageBCK").Checked = true;
				Poly(a, 480, 380, 600, 380, 600, 460, 480, 460);
				// Three points are enough, so this triangle is kept as a second background
				// polygon.
				Poly(a, 200, 400, 280, 400, 280, 470);
				Assert.Single(a.L("PolygonsROI")); Assert.Equal(2, a.L("PolygonsBCK").Count);
				// 150,300 lies in no polygon; 500,400 lies inside the first background rectangle,
				// which is removed, leaving the triangle.
				Assert.False(a.Menu(150, 300, "contextMenuSubImage", "menuItemSubImgRemovePoly"));
				Assert.True(a.Menu(500, 400, "contextMenuSubImage", "menuItemSubImgRemovePoly"));
				Assert.Single(a.L("PolygonsBCK"));
				// Clear removes only the class chosen by the radio, background here; the ROI
				// polygon stays.
				a.Btn("buttonSubImageClear");
				Assert.Empty(a.L("PolygonsBCK")); Assert.Single(a.L("PolygonsROI"));
				// A background polygon is added again, so the learn has both classes.
				Poly(a, 480, 380, 600, 380, 600, 460, 480, 460);
				// The help text follows the current page.
				Assert.Contains(a.Btn("labelFormHelp"), m => m.StartsWith("Steps for setting up texture analysis"));
				a.Btn("buttonSubImageLearn");
				Assert.True(File.Exists(Path.Combine(a.Train, "cells.sip")));
				Assert.True(a.List.Items.Count > 5);
				Assert.Equal("tabPageROIList", a.C<TabControl>("tabControl1").SelectedTab.Name);
			}
		}

		/// <summary>Tags result regions (by index) on the morphology page as ROI or background.</summary>
		static void Tag(AS a, bool roi, params int[] idx)
		{
			a.C<RadioButton>(roi ? "rbtObjectROI" : "rbtObjectBCK").Checked = true;
			// Clicks the centre of each region's bounding box; indices refer to MgdObjRegions from
			// the latest learn.
			foreach (int i in idx) { var r = (ManagedRegion)a.L("MgdObjRegions")[i]; a.Mouse(Mid(r).x, Mid(r).y); }
		}
		/// <summary>
		/// Integer midpoint of the box: 40,60 199,219 gives 119,139.
		/// </summary>
		static XTPoint Mid(ManagedRegion r) { return new XTPoint((r.topPoint.x + r.endPoint.x) / 2, (r.topPoint.y + r.endPoint.y) / 2); }

		[Fact]
		public void MorphologyPageTagsRemoveClearAndLearnWithTheCountRule()
		{
			using (var a = new AS())
			{
				a.CellLearn("cells");
				a.Tab("tabPageMorphology");
				Assert.Equal(AutoScanSetPage.ObjectTrain, a.F.CurrentSettingPage);
				Tag(a, true, 6); Tag(a, false, 15);
				// Tagged copies record their class in iBckRoi: 2 for ROI and 1 for background.
				Assert.Equal(2, ((ManagedRegion)a.L("ObjectsROI")[0]).iBckRoi);
				Assert.Equal(1, ((ManagedRegion)a.L("ObjectsBCK")[0]).iBckRoi);
				// One of each is refused (only ROI, only background, or at least two of each).
				a.Btn("buttonObjectLearn");
				string ojp = Path.Combine(a.Train, "cells.ojp");
				Assert.False(File.Exists(ojp));
				Assert.False(Host.Field<bool>(a.S, "ReturnStatus"));
				// The refused learn keeps the regions, so more can be tagged.
				Assert.True(a.L("MgdObjRegions").Count > 15);
				Tag(a, true, 12); Tag(a, false, 1);
				var r = Mid((ManagedRegion)a.L("ObjectsBCK")[1]);
				// Right clicking the centre of the second background tag removes it.
				Assert.True(a.Menu(r.x, r.y, "contextMenuObject", "menuItemObjRemoveObject"));
				Assert.Single(a.L("ObjectsBCK"));
				a.Btn("buttonObjectClear");                  // background tags (the radio is on BCK)
				Assert.Empty(a.L("ObjectsBCK")); Assert.Equal(2, a.L("ObjectsROI").Count);
				Assert.Contains(a.Btn("labelFormHelp"), m => m.StartsWith("Steps for setting up morphology analysis"));
				a.Btn("buttonObjectLearn");
				Assert.True(File.Exists(ojp));
				Assert.True(a.List.Items.Count > 0);
			}
		}

		[Fact]
		public void ScanRunsPixelTextureAndObjectClassificationOfTheChosenSet()
		{
			using (var a = new AS(pre: new[] { "a.pxp", "a.sip", "ab.ojp" }))
			{
				// Only the .pxp file is offered; the .sip and .ojp files are not listed on their
				// own.
				Assert.Equal(new[] { "Select Saved file, or <Create New>", "<Create New>", "a.pxp" }, Items(a.C<ComboBox>("cbxScanTrainingFiles")));
				// The set is matched by base name: a.sip belongs to a.pxp, ab.ojp does not.
				a.C<ComboBox>("cbxScanTrainingFiles").SelectedItem = "a.pxp";
				// a.sip exists, so texture is enabled and checked; nothing named a.ojp exists, so
				// morphology is neither.
				Assert.True(a.C<CheckBox>("checkBoxScanDoSubImage").Checked && a.C<CheckBox>("checkBoxScanDoSubImage").Enabled);
				Assert.False(a.C<CheckBox>("checkBoxScanDoObject").Checked || a.C<CheckBox>("checkBoxScanDoObject").Enabled);
				a.CellLearn("cells");
				a.Tab("tabPageSubImage");
				Poly(a, 58, 96, 106, 96, 106, 146, 58, 146);
				a.C<RadioButton>("rbtSubImageBCK").Checked = true;
				Poly(a, 480, 380, 600, 380, 600, 460, 480, 460);
				a.Btn("buttonSubImageLearn");
				a.Tab("tabPageMorphology");
				// Two ROI tags and no background pass the count rule.
				Tag(a, true, 3, 4);
				a.Btn("buttonObjectLearn");
				a.TabTo("tabPageScan");
				Assert.Equal("cells.pxp", a.C<ComboBox>("cbxScanTrainingFiles").Text);
				Assert.True(a.C<CheckBox>("checkBoxScanDoSubImage").Checked && a.C<CheckBox>("checkBoxScanDoObject").Checked);
				a.Btn("buttonScan");
				// The three steps are checked through the order of their completion lines in
				// error.log.
				string log = File.ReadAllText(Path.Combine(a.Api.files.DataFolder, "error.log"));
				int p = log.IndexOf("Pixel classification: Completed"), t = log.IndexOf("Texture classification: Completed");
				Assert.True(0 <= p && p < t && t < log.IndexOf("Object classification: Completed"));
				Assert.True(a.List.Items.Count > 0);
				Assert.Equal("tabPageROIList", a.C<TabControl>("tabControl1").SelectedTab.Name);
			}
		}
		/// <summary>
		/// Leaves exactly the given indices checked and unchecks every other entry.
		/// </summary>
		static void Check(AS a, params int[] idx) { for (int i = 0; i < a.List.Items.Count; i++) a.List.SetItemChecked(i, Array.IndexOf(idx, i) >= 0); }

		[Fact]
		public void RegionsAreCheckedInListOrImageAndCopiedInMicronsToTheActiveGroup()
		{
			using (var a = new AS())
			{
				a.CellLearn("cells");
				Assert.Equal(AutoScanSetPage.Regions, a.F.CurrentSettingPage);
				var r4 = (ManagedRegion)a.L("MgdObjRegions")[4];
				// Clicking inside a region toggles it in both the list box and RegionChecked; the
				// second click below clears it.
				a.Mouse(Mid(r4).x, Mid(r4).y);
				Assert.True(a.List.GetItemChecked(4) && a.F.RegionChecked[4]);
				a.Mouse(Mid(r4).x, Mid(r4).y);
				Assert.False(a.List.GetItemChecked(4) || a.F.RegionChecked[4]);
				// Checking in the list also updates RegionChecked.
				a.List.SetItemChecked(2, true); a.List.SelectedIndex = 2;
				Assert.True(a.F.RegionChecked[2]);
				a.Btn("buttonRegionSelAll");
				Assert.DoesNotContain(false, a.F.RegionChecked);
				a.Btn("buttonRegionUnSel");
				Assert.DoesNotContain(true, a.F.RegionChecked);
				Assert.Contains("You have not selected any item to copy.", a.Btn("buttonRegionsCopyCG"));
				Check(a, 0, 3);
				// Copies go to the active group, set here to 1.
				a.Api.captureGroup.ActiveCaptureGroupIndex = 1;
				a.Btn("buttonRegionsCopyCG");
				ArrayList g = a.Api.captureGroup.Groups[1];
				Assert.Equal(2, g.Count);
				// Microns = pixel * scale (5 um here) + image origin.
				var r3 = (ManagedRegion)a.L("MgdObjRegions")[3]; var p0 = (XTPoint)r3.points[0];
				var di = (DrawingItem)g[1];
				// With scale 5, pixel x 10 becomes 10*5 + 18400 = 18450.
				Assert.Equal(new PointF(p0.x * 5 + 18400, p0.y * 5 + 8800), (PointF)di.Primitive.Points[0]);
				Assert.Equal(r3.points.Count, di.Primitive.Points.Count);
				Assert.Single(di.LaserSpots);
				PointF c = ((DrawingPrimitive)di.LaserSpots[0]).CenterPoint; var sp = (XTPoint)r3.spots[0];
				// The spot centre converts back to pixels with the inverse formula, truncated to
				// int.
				Assert.Equal(sp.x, (int)((c.X - 18400) / 5)); Assert.Equal(sp.y, (int)((c.Y - 8800) / 5));
			}
		}

		[Fact]
		public void HarvestPlacesTheCapThenCutsAndCapturesInTheInstrumentsOrder()
		{
			using (var a = new AS())
			{
				a.CellLearn("cells");
				Check(a, 0, 1);
				a.Btn("buttonRegionsHarvest");
				// Harvest puts the cap on the slide, then logs one cut and one capture entry.
				Assert.True(a.Api.ActiveCapOnSlide());
				Assert.Equal(2, a.Api.LaserLog.Count);
				Assert.StartsWith("cut ", (string)a.Api.LaserLog[0]); Assert.Equal("capture 2", a.Api.LaserLog[1]);
				ArrayList g = a.Api.captureGroup.Groups[a.Api.captureGroup.AutoScanCaptureGroupIndex];
				// Entries 1 and 2 of the group are checked: entry 1 is cut and captured, entry 2
				// is not left selected.
				Assert.True(((DrawingItem)g[1]).Cut && ((DrawingItem)g[1]).Captured && !((DrawingItem)g[2]).Selected);
				Assert.Equal(lcmCutMode.NONE, a.Api.CutCaptureMode);
				Assert.True(Host.Field<bool>(a.S, "ReturnStatus"));
				// With LcmFirst set, the capture entry comes before the cut.
				a.Api.LaserLog.Clear(); a.Api.LcmFirst = true;
				a.Btn("buttonRegionsHarvest");
				Assert.Equal("capture 2", a.Api.LaserLog[0]); Assert.StartsWith("cut ", (string)a.Api.LaserLog[1]);
				// A first step that throws is a failed harvest.
				a.Api.LaserLog.Clear(); a.Api.LcmFirst = false; a.Api.captureGroup.cutCaptureSettings = null;
				a.Btn("buttonRegionsHarvest");
				// With no cut-capture settings, nothing reaches the laser log and the harvest is
				// reported as failed.
				Assert.Empty(a.Api.LaserLog);
				Assert.False(Host.Field<bool>(a.S, "ReturnStatus"));
			}
		}

		[Fact]
		public void WithoutHeaderTheWindowRefusesCopyAndHarvest()
		{
			using (var a = new AS(header: false))
			{
				a.CellLearn("cells");
				Check(a, 0);
				// Without the header values, copy refuses and group 0 stays empty.
				Assert.Contains(a.Btn("buttonRegionsCopyCG"), m => m.Contains("not a valid Drasazo XT image. You will not be able to harvest the regions"));
				Assert.Empty(a.Api.captureGroup.Groups[0]);
				Assert.Contains(a.Btn("buttonRegionsHarvest"), m => m.Contains("not a valid Drasazo XT image"));
				Assert.Empty(a.Api.LaserLog);
				Assert.False(Host.Field<bool>(a.S, "ReturnStatus"));
			}
		}

		[Fact]
		public void CombineMergesCheckedSetsIntoANewUsableSet()
		{
			using (var a = new AS())
			{
				a.CellLearn("a");
				File.Copy(Path.Combine(a.Train, "a.pxp"), Path.Combine(a.Train, "b.pxp"));
				// The combine dialog runs modally, so a timer polls the open forms every 100 ms.
				// It stops itself before filling the dialog, so it acts only once, then sets
				// DialogResult OK to close it.
				var t = new Timer { Interval = 100 };
				t.Tick += (s, e) =>
				{
					foreach (Form f in Application.OpenForms)
						if (f is AutoScanCombineTrainingFiles)
						{
							t.Stop();
							var l = Host.Field<CheckedListBox>(f, "checkedListBoxFiles");
							l.SetItemChecked(l.Items.IndexOf("a"), true); l.SetItemChecked(l.Items.IndexOf("b"), true);
							Host.Field<TextBox>(f, "textBoxNewName").Text = "ab.pxp";
							f.DialogResult = DialogResult.OK;
							return;
						}
				};
				t.Start();
				// The timer is disposed even if the click throws, so it cannot fire into later
				// tests.
				try { a.Btn("buttonScanCombine"); } finally { t.Dispose(); }
				Assert.True(File.Exists(Path.Combine(a.Train, "ab.pxp")));
				// The combined set can be chosen and scanned like any learned file.
				a.C<ComboBox>("cbxScanTrainingFiles").SelectedItem = "ab.pxp";
				a.Btn("buttonScan");
				Assert.True(a.List.Items.Count >= 10);
			}
		}

		[Fact]
		public void HelpEscapeAndClosingRefusedWhileAProcessRuns()
		{
			using (var a = new AS())
			{
				Assert.Contains(a.Btn("labelFormHelp"), m => m.StartsWith("Steps for setting up to run autoscan analysis"));
				a.Tab("tabPageROIList");
				Assert.Contains(a.Btn("labelFormHelp"), m => m.StartsWith("This page displays all the regions of interest found."));
				a.C<ComboBox>("cbxScanTrainingFiles").SelectedIndex = 1;
				Assert.Contains(a.Btn("labelFormHelp"), m => m.StartsWith("Steps for setting up pixel analysis"));
				Keys got = Keys.None;
				a.Api.KeyGivenToMainform += k => got = k;
				// Character 27 is Escape; the sheet passes it on to the host through
				// KeyGivenToMainform.
				AS.Call(a.S, "XTAutoScanSetting_KeyPress", a.S, new KeyPressEventArgs((char)27));
				Assert.Equal(Keys.Escape, got);
				// While a process runs, closing either form is refused and both stay alive.
				AS.Call(a.S, "SetProcessRunning", true);
				a.F.Close(); a.S.Close();
				Assert.False(a.F.IsDisposed || a.S.IsDisposed);
				AS.Call(a.S, "SetProcessRunning", false);
				a.F.Close();
				// Once nothing runs, closing the window also disposes the sheet and clears
				// AutoScanOpened.
				Assert.True(a.F.IsDisposed && a.S.IsDisposed);
				Assert.False(a.Api.AutoScanOpened);
			}
		}

		[Fact]
		public void SettingsAreValidatedOnEveryPageAndAreasConvertToPixels()
		{
			using (var a = new AS())
			{
				PixelSetting ps; SubImageSetting ss; ObjectSetting os;
				Assert.True(a.S.GetPixelAnalysisSetting(out ps));
				// Square microns over AreaScale (5 um per pixel: 25 um2 per pixel).
				Assert.Equal(4, ps.MinROISize);
				a.C<TextBox>("textBoxScanMaxROIArea").Text = "1000";
				// 1000 / 25 = 40 px.
				Assert.True(a.S.GetPixelAnalysisSetting(out ps)); Assert.Equal(40, ps.MaxROISize);
				// Sets a box's text inside AnswerMessageBoxes and returns any warnings raised
				// while typing.
				Func<string, string, List<string>> bad = (box, text) => Host.AnswerMessageBoxes(() => a.C<TextBox>(box).Text = text);
				foreach (var b in new[] { "textBoxPixelMinROI", "textBoxPixelAreaInf", "textBoxScanMaxROI" })
				{
					// Each box is restored after its check, so only one entry is bad at a time.
					string old = a.C<TextBox>(b).Text; bad(b, "x");
					Assert.Contains("Invalid entries found. Please correct and retry.", Host.AnswerMessageBoxes(() => Assert.False(a.S.GetPixelAnalysisSetting(out ps))));
					a.C<TextBox>(b).Text = old;
				}
				bad("textBoxSubImageSize", "x");
				Assert.Contains("Invalid entries found. Please correct and retry.", Host.AnswerMessageBoxes(() => Assert.False(a.S.GetSubImageAnalysisSetting(out ss))));
				bad("textBoxObjectMinROI", "x");
				Assert.Contains("Invalid entries found. Please correct and retry.", Host.AnswerMessageBoxes(() => Assert.False(a.S.GetObjectAnalysisSetting(out os))));
				// A bad mode is refused under Multi-Modal only.
				Assert.Contains(bad("textBoxPixelMode", "9"), m => m.Contains("Mode - Color Patterns"));
				// Mode 9 warns but is still accepted until the class combo is moved to index 1.
				Assert.True(a.S.GetPixelAnalysisSetting(out ps));
				a.C<ComboBox>("cbxPixelClass").SelectedIndex = 1;
				Host.AnswerMessageBoxes(() => Assert.False(a.S.GetPixelAnalysisSetting(out ps)));
				// Each page warns of a bad probability threshold as it is typed.
				foreach (var b in new[] { "textBoxPixelProbability", "textBoxSubImageProbability", "textBoxObjectProbability" })
					Assert.Contains(bad(b, "x"), m => m.Contains("Mode - Probability Threshold"));
			}
		}

		/// <summary>
		/// Returns the string form of each combo item, in list order.
		/// </summary>
		static string[] Items(ComboBox c) { var r = new List<string>(); foreach (object o in c.Items) r.Add(o.ToString()); return r.ToArray(); }
	}
}
