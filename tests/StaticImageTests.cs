/*
 * Drives the Static Image window by invoking its private mouse, menu, key and focus handlers
 * directly. It then checks the capture groups' drawing items in stage microns, and the colours of
 * the bitmap on screen. Open starts the host and takes a snapshot, then writes the host's header
 * onto the window before a test acts. Stage turns picture pixels into stage points with the scale
 * and origin in the class summary. Near accepts any pixel in a 5x5 square around the point, so a
 * drawn line need not land on the exact pixel.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CommonTypesParms;
using DrawingItems;
using ObserveTools;
using P3API;
using XTHost;
using Xunit;

namespace XT.Tests
{
	/// <summary>The Static Image window on a snapshot from the panel: 640x480 pixels at 5 um per
	/// pixel (2x), top-left pixel at stage (18400, 8800).</summary>
	public class StaticImageTests : IDisposable
	{
		/// <summary>
		/// Set by Open or by the first test itself; Dispose checks each for null because a test can
		/// fail before they are assigned.
		/// </summary>
		MainForm host;
		P3api api;
		Snapshotform1 form;
		/// <summary>
		/// Thrown from a Popup handler to stop the right click before the menu is shown.
		/// </summary>
		class MenuShown : Exception { }

		void Open()
		{
			host = Snap.Start();
			api = host.GetApiInterface(1);
			// The header is read from the host before the snapshot is taken, then applied to the
			// new window.
			var header = api.GetImagePropValues();
			form = Snap.Take(host);
			Snap.Header(form, header);
		}
		public void Dispose() { if (form != null) form.Close(); if (host != null) host.Close(); }

		/// <summary>
		/// Pixel (100, 100) maps to stage (18900, 9300): 5 um per pixel added to the top-left
		/// origin.
		/// </summary>
		static PointF Stage(float x, float y) { return new PointF(x * 5 + 18400, y * 5 + 8800); }
		ArrayList G(int k) { return api.captureGroup.Groups[k]; }
		void Mouse(string what, MouseButtons b, int x, int y) { Snap.Call(form, "pictureBox1_Mouse" + what, null, new MouseEventArgs(b, 1, x, y, 0)); }
		/// <summary>Press at the first point, move through the others, release at the last.</summary>
		void Drag(params int[] p)
		{
			// p holds flat x, y pairs. Drag(200, 200, 240, 220) presses at (200, 200), moves to
			// (240, 220) and releases there. A single pair presses and releases at the same point
			// with no move.
			Mouse("Down", MouseButtons.Left, p[0], p[1]);
			for (int i = 2; i < p.Length; i += 2) Mouse("Move", MouseButtons.Left, p[i], p[i + 1]);
			Mouse("Up", MouseButtons.Left, p[p.Length - 2], p[p.Length - 1]);
		}
		void Menu(string handler) { Snap.Call(form, handler, null, EventArgs.Empty); }
		MenuItem Item(string name) { return Host.Field<MenuItem>(form, name); }
		/// <summary>Right click; returns the context menu it pops up (stopped before it shows, as a shown one waits for the user).</summary>
		string RightClick(int x, int y)
		{
			string shown = null;
			EventHandler[] hs = new EventHandler[3];
			string[] names = { "contextMenuTools", "contextMenuObjs", "contextMenuSpots" };
			// Each handler keeps its own copy n, because a lambda capturing the loop variable i
			// would read 3 once the loop ends.
			for (int i = 0; i < 3; i++) { string n = names[i]; hs[i] = (s, e) => { shown = n; throw new MenuShown(); }; Host.Field<ContextMenu>(form, n).Popup += hs[i]; }
			try { Mouse("Down", MouseButtons.Right, x, y); }
			catch (MenuShown) { }
			finally { for (int i = 0; i < 3; i++) Host.Field<ContextMenu>(form, names[i]).Popup -= hs[i]; }
			// Null if no context menu popped up.
			return shown;
		}
		/// <summary>
		/// 0x100 is WM_KEYDOWN; the key itself is passed as the second argument.
		/// </summary>
		void Key(Keys k) { Snap.Call(form, "ProcessCmdKey", Message.Create(form.Handle, 0x100, IntPtr.Zero, IntPtr.Zero), k); }
		DrawingItem Circle(int group, int x, int y, int r)
		{
			Color cut = Color.Empty, lcm = Color.Empty;
			api.captureGroup.GetLineColors(group, ref cut, ref lcm);
			// The circle is defined by its centre and a point r pixels to the right, both in stage
			// microns, so r 10 gives a 50 um radius. It uses the group's own line colours.
			var di = new DrawingItem(drawingPrimitiveTypes.CIRCLE, Stage(x, y), Stage(x + r, y), cut, lcm, lcm, lcm, 10);
			api.captureGroup.AddItem(group, di);
			return di;
		}
		static bool Near(Bitmap b, int x, int y, Color c)
		{
			for (int i = x - 2; i <= x + 2; i++)
				for (int j = y - 2; j <= y + 2; j++)
				{
					Color p = b.GetPixel(i, j);
					// Each channel must be within 29 of the wanted colour.
					if (Math.Abs(p.R - c.R) < 30 && Math.Abs(p.G - c.G) < 30 && Math.Abs(p.B - c.B) < 30) return true;
				}
			return false;
		}
		bool Shows(int x, int y, Color c) { return Near(Snap.Shown(form), x, y, c); }

		[Fact]
		public void OpensWithHeaderAnnotationsScaleBarAndItemsThenClosing()
		{
			host = Snap.Start();
			api = host.GetApiInterface(1);
			var header = api.GetImagePropValues();
			// This first snapshot, closed at once, leaves the picture file that the second window
			// opens from path.
			Snap.Take(host).Close();
			string path = api.files.ImageFilePath + "Image0001.jpg";
			// Radius 20 px at the centre of the picture puts its right edge at x 340, which is
			// checked below.
			Circle(0, 320, 240, 20);
			api.image.ImageAnnotations = api.DrawScale = api.snapShooting = true;
			form = new Snapshotform1(api, 1, path, host);
			// libgdiplus reads no header tags: the host's values are set where Load puts them.
			Snap.Header(form, header);
			Snap.Set(form, "imageName", header.name); Snap.Set(form, "imageNotes", "Slide 1"); Snap.Set(form, "imageObj", header.objective);
			File.WriteAllText("ruler.cur", "");	// one cursor file in the working directory
			try { form.Show(); Host.Pump(); }
			finally { File.Delete("ruler.cur"); }
			Assert.NotEqual(IntPtr.Zero, Host.Field<IntPtr>(form, "rulerCursor"));
			Assert.Equal(IntPtr.Zero, Host.Field<IntPtr>(form, "spotCursor"));

			var original = (Bitmap)Host.Field<Image>(form, "imageOriginal");
			Assert.NotSame(original, Snap.Shown(form));
			// 500 um at 5 um per pixel is 100 px. Ending 20 px in from the 640 x 480 edges, the
			// bar spans x 520 to 620 at y 460, so (570, 460) lies on it.
			Assert.True(Near(original, 570, 460, Color.Red), "500 um scale bar, 100 px, 20 px from the corner");
			Assert.True(Shows(340, 240, Color.Red), "the capture group's circle over the picture");
			// The capture group's items are drawn only on the shown copy, not on the original
			// image.
			Assert.False(Near(original, 340, 240, Color.Red));
			Assert.False(File.Exists(path + "_"));
			using (var saved = new Bitmap(path))
			{
				Color bar = saved.GetPixel(570, 460);
				Assert.True(bar.R - bar.G > 80, "the saved file carries the scale bar");
				int yellow = 0;
				// Counts yellowish pixels in the top-left 100 x 45 area where the annotations are
				// drawn.
				for (int x = 0; x < 100; x++) for (int y = 0; y < 45; y++) { Color c = saved.GetPixel(x, y); if (c.R > 180 && c.G > 180 && c.B < 140) yellow++; }
				Assert.True(yellow > 10, "and the annotations");
			}
			Assert.Equal(1, api.StaticImagesOpen);
			Assert.Same(host, form.Owner);
			Assert.True(Host.Field<bool>(form, "CapsEnabled"));

			// Closing the window drops the open count back to 0 and clears the host's overlay
			// delegate.
			form.Close();
			Assert.Equal(0, api.StaticImagesOpen);
			Assert.Null(Host.Field<Delegate>(api, "UpdateSnapOverlay"));

			// A picture without the scan pattern tag opens with its annotations too.
			api.snapShooting = false;
			form = new Snapshotform1(api, 1, path, host);
			Assert.Empty(Host.AnswerMessageBoxes(() => form.Show()));
			Assert.NotNull(Host.Field<Image>(form, "imageOriginal"));
		}

		[Fact]
		public void ToolsMenuDrawsFreehandCircleCaptureLineAndSpotsAtTheirStagePoints()
		{
			Open();
			Assert.Equal("contextMenuTools", RightClick(50, 50));
			Menu("menuItemToolsFreehand_Click");
			// A 40 px square; Points[2] is its third corner.
			Drag(100, 100, 140, 100, 140, 140, 100, 140);
			var fh = (DrawingItem)G(0)[0];
			Assert.Equal(drawingPrimitiveTypes.FREEHAND, fh.Primitive.Type);
			Assert.Equal(Stage(100, 100), (PointF)fh.Primitive.Points[0]);
			Assert.Equal(Stage(140, 140), (PointF)fh.Primitive.Points[2]);
			Assert.True(Shows(120, 100, Color.Red));

			Menu("menuItemToolsCircle_Click");
			Drag(200, 200, 240, 220);
			var c = (DrawingItem)G(0)[1];
			Assert.Equal(Stage(220, 220), c.Primitive.CenterPoint);
			// The circle is centred midway along the drag, and its edge is at the release point.
			// That is 20 px from the centre, or 100 um.
			Assert.Equal(100, c.Primitive.Radius);
			Assert.True(Shows(240, 220, Color.Red));

			Menu("menuItemToolsSausage_Click");
			Drag(300, 300, 340, 300);
			var line = (DrawingItem)G(0)[2];
			Assert.Equal(drawingPrimitiveTypes.LINE, line.Primitive.Type);
			Assert.True(line.LCMOnlyItem);
			// 40 px is 200 um.
			Assert.Equal(14, line.LaserSpots.Count);	// 200 um, one 15 um spot diameter apart

			Menu("menuItemToolsSpots_Click");
			// A spot with no item under it becomes a new item; the second lands inside circle c
			// and is added to c.
			Drag(400, 400);
			Drag(220, 220);
			Assert.Equal(4, G(0).Count);
			Assert.Equal(Stage(400, 400), ((DrawingPrimitive)((DrawingItem)G(0)[3]).LaserSpots[0]).CenterPoint);
			Assert.Single(c.LaserSpots);
		}

		[Fact]
		public void MoveStageGoesToTheClickedPointAndRulerMeasures()
		{
			Open();
			Menu("menuItemToolsPan_Click");
			Drag(420, 240);
			Assert.Equal(Stage(420, 240), new PointF(api.hardware.StageX, api.hardware.StageY));

			Menu("menuItemToolsRuler_Click");
			Drag(10, 10, 40, 50);
			// A drag of 30 x 40 px is 50 px, which is 250 um.
			Assert.Equal("Distance: 250.0 um", host.StatusBar.Text);
			Assert.Equal("contextMenuTools", RightClick(600, 400));
			Assert.True(Item("menuItemToolsRuler").Checked);
		}

		[Fact]
		public void EraserRemovesPointsInItsSquareAndRestoresThePicture()
		{
			Open();
			Menu("menuItemToolsFreehand_Click");
			Drag(100, 100, 130, 100, 140, 100, 150, 100, 159, 100, 170, 100, 170, 140);
			Menu("menuItemToolsSpots_Click");
			Drag(300, 300);
			Assert.True(Shows(300, 300, Color.DarkRed));

			Menu("menuItemToolsEraser_Click");
			// The points at x 140, 150 and 159 fall in the square and are removed; the points at
			// 130 and 170 stay.
			Drag(150, 100);	// size 20: pixels 140 to 159
			var pts = ((DrawingItem)G(0)[0]).Primitive.Points;
			Assert.Equal(new[] { Stage(100, 100), Stage(130, 100), Stage(170, 100), Stage(170, 140) }, pts.ToArray(typeof(PointF)));
			Drag(300, 300);
			Assert.Single(G(0));
			Assert.False(Shows(300, 300, Color.DarkRed));
			// The square here reaches past the picture's edge; the drag must run without throwing.
			Drag(635, 475, 636, 476);	// at the image edge
		}

		[Fact]
		public void SelectionToolSelectsWithCtrlAddingAndDraggingMovesTheSelection()
		{
			Open();
			var a = Circle(0, 100, 100, 10);
			var b = Circle(0, 200, 100, 10);
			Menu("menuItemToolsSelect_Click");
			Drag(100, 100);
			Assert.True(a.Selected && !b.Selected);
			// Ctrl stays held until the KeyUp call below, so this click adds b to the selection.
			Key(Keys.ControlKey | Keys.Control);
			Drag(200, 100);
			Assert.True(a.Selected && b.Selected);
			// The drag moves both items by (40, 20) px: a from (100, 100) to (140, 120), b from
			// (200, 100) to (240, 120).
			Drag(100, 100, 130, 110, 140, 120);
			Snap.Call(form, "Snapshotform1_KeyUp", null, new KeyEventArgs(Keys.None));
			Assert.Equal(Stage(140, 120), a.Primitive.CenterPoint);
			Assert.Equal(Stage(240, 120), b.Primitive.CenterPoint);
			Assert.True(Shows(150, 120, Color.Red));
			Assert.False(Shows(110, 100, Color.Red));
			drawingTool t = drawingTool.NO_TOOL;
			api.GetDrawingTool(ref t);
			Assert.Equal(drawingTool.SELECTIONTOOL, t);
			Drag(300, 300);
			Assert.False(a.Selected || b.Selected);
		}

		[Fact]
		public void ObjectsMenuActsOnTheItemUnderTheClick()
		{
			Open();
			var c = Circle(0, 200, 200, 20);
			c.AddLaserSpot(Stage(210, 200), 7.5f);
			Assert.Equal("contextMenuObjs", RightClick(195, 200));
			Assert.True(c.Selected);
			Assert.True(Item("menuItemObjsLcmOnly").Enabled && !Item("menuItemObjsLcmOnly").Checked);
			Menu("menuItemObjsLcmOnly_Click");
			Assert.True(c.LCMOnlyItem);
			Menu("menuItemObjsAtt_Click");
			Assert.True(c.Captured);
			Assert.Equal("IR capture: 1 spots.", host.StatusBar.Text);
			Menu("menuItemObjsLcmOnly_Click");
			Menu("menuItemObjsCut_Click");
			Assert.True(c.Cut);
			Assert.StartsWith("UV cut:", host.StatusBar.Text);
			Menu("menuItemObjsDelAll_Click");
			Assert.Empty(c.LaserSpots);

			// Paste places the copy at the last right-click point, (195, 200).
			Menu("menuItemObjsPaste_Click");
			var copy = (DrawingItem)G(0)[1];
			Assert.Equal(Stage(195, 200), copy.Primitive.CenterPoint);
			// ToB moves the item to group 1, and the item takes that group's cut colour.
			Menu("menuItemObjsToB_Click");
			Assert.Equal(new[] { copy }, G(1).ToArray());
			Assert.Equal(Color.Lime, copy.CutColor);

			// (200, 215) lies inside the circle, so c is the item acted on.
			Assert.Equal("contextMenuObjs", RightClick(200, 215));
			Menu("menuItemObjsDel_Click");
			Assert.Empty(G(0));
			Assert.False(Shows(220, 200, Color.Red));
		}

		[Fact]
		public void SpotsMenuTakesPriorityOverTheItemAroundTheSpot()
		{
			Open();
			var c = Circle(0, 200, 200, 20);
			c.AddLaserSpot(Stage(210, 200), 7.5f);
			c.AddLaserSpot(Stage(190, 200), 7.5f);
			// The spots have a 7.5 um radius, 1.5 px. (200, 212) is inside the circle but away
			// from both spots, while (210, 200) hits a spot.
			Assert.Equal("contextMenuObjs", RightClick(200, 212));
			Assert.Equal("contextMenuSpots", RightClick(210, 200));
			Menu("menuItemSpotsDel_Click");
			Assert.Equal(Stage(190, 200), ((DrawingPrimitive)c.LaserSpots[0]).CenterPoint);
			Assert.Single(c.LaserSpots);
			Menu("menuItemSpotsLcmOnly_Click");
			Assert.True(c.LCMOnlyItem);
			// ToD moves the item to group 3.
			Menu("menuItemSpotsToD_Click");
			Assert.Same(c, G(3)[0]);

			Assert.Equal("contextMenuSpots", RightClick(190, 200));
			Assert.True(Item("menuItemSpotsLcmOnly").Checked);
			Menu("menuItemSpotsDelAll_Click");
			Assert.Empty(c.LaserSpots);
			Menu("menuItemSpotsDelObj_Click");
			Assert.Empty(G(3));
		}

		[Fact]
		public void KeysSelectPasteClearAndGiveEscToTheMainWindow()
		{
			Open();
			var a = Circle(0, 100, 100, 10);
			var b = Circle(1, 200, 100, 10);
			// Ctrl+A selects only group 0's items; b in group 1 stays unselected.
			Key(Keys.A | Keys.Control);
			Assert.True(a.Selected && !b.Selected);
			Menu("menuItemToolsRuler_Click");
			// With the ruler tool, the click sets the point where Ctrl+V pastes.
			Drag(300, 300);
			Key(Keys.V | Keys.Control);
			Assert.Equal(Stage(300, 300), ((DrawingItem)G(0)[1]).Primitive.CenterPoint);

			Keys given = Keys.None;
			api.KeyGivenToMainform += k => given = k;
			Key(Keys.Escape);
			Assert.Equal(Keys.Escape, given);

			// Delete empties groups 0 and 1, including the unselected b.
			Key(Keys.Delete);
			Assert.True(G(0).Count + G(1).Count == 0);
			Assert.False(Shows(110, 100, Color.Red));
			Circle(2, 100, 100, 10);
			Key(Keys.X | Keys.Control);
			Assert.Empty(G(2));
		}

		[Fact]
		public void OverlayFollowsTheGroupsOnTheSnapOverlayEventAndOnFocus()
		{
			Open();
			Circle(0, 100, 100, 10);
			// An item added to a group is not drawn until the overlay update event or a focus
			// change redraws it.
			Assert.False(Shows(110, 100, Color.Red));
			api.UpdateOverlayOnStaticImages();
			Assert.True(Shows(110, 100, Color.Red));
			G(0).Clear();
			Snap.Call(form, "Snapshotform1_GotFocus", null, EventArgs.Empty);
			Assert.False(Shows(110, 100, Color.Red));
		}
	}
}
