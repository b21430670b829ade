/*
 * Tests snapshots, fluorescence snapshots, movie recording and tiled images in the host, and
 * checks that each of these blocks the others while it runs. Snap clicks panel controls through
 * OnClick, finds the newest visible Static Image window and writes image header values into it by
 * reflection. Saved files are checked on disk: the JPEG pixels for the snapshots, and the RIFF/AVI
 * header for the movie.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using CommonTypesParms;
using ObserveTools;
using XTHost;
using Xunit;

namespace XT.Tests
{
	/// <summary>Drives the panel and the Static Image window the way the host joins them.</summary>
	public static class Snap
	{
		const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
		public static object Call(object o, string name, params object[] args)
		{
			// GetMethod looks up by name alone, so it fails on an overloaded name. The catch
			// rethrows the handler's own exception with its original stack instead of the
			// reflection wrapper.
			try { return o.GetType().GetMethod(name, Any).Invoke(o, args); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
		}
		public static void Set(object o, string name, object value)
		{
			// The search walks the base types because GetField with Instance does not return
			// private fields declared on a base class.
			for (Type t = o.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, Any);
				if (f != null) { f.SetValue(o, value); return; }
			}
			throw new ArgumentException(name);
		}
		/// <summary>A click on a panel button or check box (a check box toggles first).</summary>
		public static void Click(MainForm host, string name)
		{
			Call(Host.Field<Control>(host.Panel, name), "OnClick", EventArgs.Empty);
			Host.Pump();
		}
		public static MainForm Start() { return Host.Start(); }
		/// <summary>
		/// The last visible form in OpenForms is the window opened most recently. It is null when
		/// no snapshot window is open, which the movie test relies on.
		/// </summary>
		public static Snapshotform1 Window() { return Application.OpenForms.OfType<Snapshotform1>().LastOrDefault(f => f.Visible); }
		/// <summary>Takes a snapshot from the panel and returns the Static Image window it opened.</summary>
		public static Snapshotform1 Take(MainForm host) { Click(host, "buttonSnapshot"); return Window(); }
		/// <summary>libgdiplus neither writes nor reads the header tags, so the values the host
		/// wrote (api.GetImagePropValues at the snapshot) are set where Load would have put them.</summary>
		public static void Header(Snapshotform1 f, CommonTypesParms.ImagePropValues v)
		{
			Set(f, "imageScale", v.scale); Set(f, "imageX", v.stagex); Set(f, "imageY", v.stagey);
			object dig = Host.Field<object>(f, "dig");
			// Without dig, only the window's own fields receive the header values.
			if (dig == null) return;
			Set(dig, "imagescale", v.scale); Set(dig, "imagex", v.stagex); Set(dig, "imagey", v.stagey);
		}
		public static Bitmap Shown(Snapshotform1 f) { return (Bitmap)Host.Field<PictureBox>(f, "pictureBox1").Image; }
	}

	public class SnapshotTests
	{
		[Fact]
		public void SnapshotSavesTheFrameAtTheStageUnderTheNextNameAndOpensIt()
		{
			var host = Snap.Start();
			var api = host.GetApiInterface(1);
			try
			{
				var first = Snap.Take(host);
				string path1 = api.files.ImageFilePath + "Image0001.jpg";
				Assert.Equal("Static Image of " + path1, first.Text);
				Assert.Equal(new Size(640, 480), Host.Field<PictureBox>(first, "pictureBox1").Size);
				Assert.Equal(640, Host.Field<int>(first, "imageW"));
				Assert.Equal(1, api.StaticImagesOpen);
				Assert.False(api.snapShooting);
				// A zoom of 150 percent reaches the open window: 640 × 1.5 = 960 px wide.
				Snap.Call(host.Panel, "magSlider1_ChangeZoom", 150);   // the slider's zoom reaches the open window
				Assert.Equal(960, Snap.Shown(first).Width);

				api.hardware.StageX += 1500;
				InspectPanelTests.Slide(InspectPanelTests.Slider(host.Panel), 3);   // 10x, exposure compensated by the panel
				var second = Snap.Take(host);
				string path2 = api.files.ImageFilePath + "Image0002.jpg";
				Assert.Equal("Static Image of " + path2, second.Text);
				using (var a = new Bitmap(path1)) using (var b = new Bitmap(path2))
				{
					int differ = 0;
					// The grid samples every eighth pixel, 80 × 60 = 4800 points. More than 200
					// points differing by over 0.1 in brightness show that the two stage positions
					// give different images.
					for (int x = 0; x < 640; x += 8) for (int y = 0; y < 480; y += 8) if (Math.Abs(a.GetPixel(x, y).GetBrightness() - b.GetPixel(x, y).GetBrightness()) > 0.1) differ++;
					Assert.True(differ > 200, "two stage positions give two pictures: " + differ);
					Func<Bitmap, double> mean = bm => { double s = 0; for (int x = 0; x < 640; x += 8) for (int y = 0; y < 480; y += 8) s += bm.GetPixel(x, y).GetBrightness(); return s / 4800; };
					Func<Bitmap, int> white = bm => { int n = 0; for (int x = 0; x < 640; x += 8) for (int y = 0; y < 480; y += 8) if (bm.GetPixel(x, y).GetBrightness() > 0.98) n++; return n; };
					// The mean brightness ratio must stay within 0.8 to 1.25 after the 10x change,
					// which shows the exposure compensation. Fewer than 240 of 4800 points (5%)
					// may be near white.
					Assert.InRange(mean(b) / mean(a), 0.8, 1.25);
					Assert.True(white(a) < 240 && white(b) < 240, "not saturated");
				}
				second.Close();
				first.Close();
				Assert.Equal(0, api.StaticImagesOpen);
			}
			finally { host.Close(); }
		}

		[Fact]
		public void FluorescenceSnapshotTakesTheSnapExposureCappedAt15sThenRestores()
		{
			var host = Host.Start();
			var api = host.GetApiInterface(1);
			try
			{
				var p = host.Panel;
				float seen = 0; int gain = -1;
				// The exposure and gain are read when conSnapImage is raised, which is while the
				// snapshot settings are in effect.
				api.ParentNotified += (c, s, v) => { if (c == userControlClicks.conSnapImage) { seen = api.hardware.Exposure; gain = api.hardware.Gain; } };
				p.fluorOn = p.fluoTimedExposure = true;
				// No snap exposure set: live exposure times 2^((gain - snap gain)/150), integer division.
				p.fluoBrightness = 0.1f; p.fluoCameraGain = 300; p.fluoSnapCameraGain = 0; p.fluoSnapBrightness = 0;
				Snap.Click(host, "buttonSnapshot");
				// 0.1 × 2^(300/150) = 0.4 s at snap gain 0. The live gain and exposure come back
				// afterwards, and the shutter closes because timed exposure opens it only for the
				// snapshot.
				Assert.Equal(0.4f, seen, 3);
				Assert.Equal(0, gain);
				Assert.Equal(300, api.hardware.Gain);
				Assert.Equal(0.1f, api.hardware.Exposure, 3);
				Assert.False(api.hardware.ShutterOpen);

				p.fluoBrightness = 0.01f; p.fluoCameraGain = 0; p.fluoSnapBrightness = 40;
				var t = DateTime.Now;
				Snap.Click(host, "buttonSnapshot");
				// A set snap exposure of 40 s is capped at 15 s, and the click blocks for at least
				// that long. The second file still gets the next number.
				Assert.Equal(15f, seen);
				Assert.True((DateTime.Now - t).TotalSeconds >= 15);
				Assert.Equal(0.01f, api.hardware.Exposure, 3);
				Assert.True(File.Exists(api.files.ImageFilePath + "Image0002.jpg"));
			}
			finally { host.Close(); }
		}

		[Fact]
		public void MovieRecordsFramesAndBlocksSnapshotAndTilingUntilStopped()
		{
			var host = Host.Start();
			var api = host.GetApiInterface(1);
			try
			{
				Snap.Click(host, "checkBoxMovie");
				Assert.True(api.IsAviRunning());
				Assert.Equal("Taking movie...", host.StatusBar.Text);
				// Pumping while sleeping lets the recorder take frames, so the file holds at least
				// two.
				for (int i = 0; i < 6; i++) { System.Threading.Thread.Sleep(100); Host.Pump(); }

				Snap.Click(host, "buttonSnapshot");
				Assert.Equal("Taking snapshot: not possible while a movie is being recorded.", host.StatusBar.Text);
				Assert.Null(Snap.Window());
				Snap.Click(host, "checkBoxMosaic");
				Assert.False(host.Panel.MosaicEnabled());
				Assert.Equal("Taking tiled image: not possible while a movie is being recorded.", host.StatusBar.Text);

				Snap.Click(host, "checkBoxMovie");
				Assert.False(api.IsAviRunning());
				Assert.Equal("Finished taking movie.", host.StatusBar.Text);
				byte[] avi = File.ReadAllBytes(api.files.ImageFilePath + "Movie0001.avi");
				// In the standard AVI layout, offset 4 holds the RIFF size, which counts
				// everything after the first 8 bytes, and offset 48 holds the main header's total
				// frame count.
				int frames = BitConverter.ToInt32(avi, 48);
				Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(avi, 0, 4));
				Assert.Equal("AVI ", System.Text.Encoding.ASCII.GetString(avi, 8, 4));
				Assert.Equal(avi.Length - 8, BitConverter.ToInt32(avi, 4));
				Assert.True(frames >= 2);
				Assert.Equal(host.Recorder.FrameCount, frames);

				// The recorder cannot create its file: both notices fail, the box unchecks.
				Directory.Delete(api.files.ImageFilePath, true);
				var texts = Host.AnswerMessageBoxes(() => Snap.Click(host, "checkBoxMovie"));
				// Exactly one message box appears, and the check box is unchecked again.
				Assert.Equal(new[] { "The movie recorder could not be started." }, texts);
				Assert.False(Host.Field<CheckBox>(host.Panel, "checkBoxMovie").Checked);
				Assert.False(api.IsAviRunning());
			}
			finally { host.Close(); }
		}

		[Fact]
		public void TiledImageArmsAndWhileInProgressBlocksSnapshotAndMovie()
		{
			var host = Host.Start();
			var api = host.GetApiInterface(1);
			try
			{
				var tips = Host.Field<ToolTip>(host.Panel, "toolTip1");
				var box = Host.Field<CheckBox>(host.Panel, "checkBoxMosaic");
				Snap.Click(host, "checkBoxMosaic");
				Assert.True(host.Panel.MosaicEnabled());
				Assert.Equal("Tiled image armed: click on the overview to start.", host.StatusBar.Text);
				Assert.Equal(host.StatusBar.Text, tips.GetToolTip(box));

				// EnableMosaic(true) marks the tiled image as in progress. The tooltip follows the
				// state, while refusals are reported on the status bar.
				host.Panel.EnableMosaic(true);
				Assert.Equal("Tiled Image in progress...", tips.GetToolTip(box));
				Snap.Click(host, "buttonSnapshot");
				Assert.Equal("Taking snapshot: not possible while a tiled image is in progress.", host.StatusBar.Text);
				Snap.Click(host, "checkBoxMovie");
				Assert.Equal("Taking movie: not possible while a tiled image is in progress.", host.StatusBar.Text);
				Assert.False(api.IsAviRunning());
				Snap.Click(host, "checkBoxMosaic");
				// Clicking the box while the tiled image is in progress leaves it checked, and no
				// image file is written.
				Assert.True(box.Checked);
				Assert.Equal("Tiled Image in progress.", host.StatusBar.Text);
				Assert.Empty(Directory.GetFiles(api.files.ImageFilePath));

				host.Panel.EnableMosaic(false);
				Assert.False(host.Panel.MosaicEnabled());
				Assert.Equal("Take a Tiled Image.", tips.GetToolTip(box));
			}
			finally { host.Close(); }
		}
	}
}
