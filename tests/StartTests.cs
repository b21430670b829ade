/*
 * Starts the host window and checks three things. The magnification slider gets one stop per named
 * turret slot, and the zoom label reads 2. The ruler control paints its ticks and still returns
 * when given no scale. The AutoScan menu reports a licence refusal and leaves AutoScan closed.
 * Tests that open the host close it in a finally block, so a failed assertion does not leave a
 * window open for the next test.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using P3Controls;
using XTHost;
using Xunit;

namespace XT.Tests
{
	public class StartTests
	{
		[Fact]
		public void PanelLoadsInHostWithInstalledObjectivesOnSlider()
		{
			// The second start finds an unreadable instrument settings file, and with it no camera
			// colour defaults: the rest of the panel's set-up still runs.
			foreach (string instrumentSettings in new[] { null, "" })
			{
				// Each pass gets its own GUID-named data folder, so the two passes share no files.
				string data = Path.Combine(Path.GetTempPath(), "xt-tests", Guid.NewGuid().ToString("N"));
				Directory.CreateDirectory(data);
				// A null entry writes no settings file at all; the empty string writes a file with
				// no content.
				if (instrumentSettings != null) File.WriteAllText(Path.Combine(data, "InstrumentSettings.xml"), instrumentSettings);
				var host = new MainForm(data);
				host.Show();
				Host.Pump();
				try
				{
					var api = host.GetApiInterface(1);
					var slider = Host.Field<MagSlider>(host.Panel, "magSlider1");
					int installed = 0;
					// Empty names are unfilled slots: names { "2x", "", "10x" } should give two
					// stops.
					foreach (string name in api.hardware.TurretNames) if (name != "") installed++;
					Assert.Equal(installed, slider.StopCount);
					Assert.Equal("2", Host.Field<System.Windows.Forms.Label>(host.Panel, "labelZoom").Text);
				}
				finally { host.Close(); }
			}
		}

		[Fact]
		public void RulerTicksEachMicronAndLabelsEachTenAndStopsWithoutAScale()
		{
			var ruler = new ObserveTools.RulerControl();	// 216 x 40 at 5 px per micron
			var bmp = new Bitmap(216, 40);
			// The paint runs on a background thread that is joined for at most five seconds, so a
			// paint that never ends fails the assertion instead of hanging the run.
			Func<int, bool> paint = pixelsPerMicron =>
			{
				ruler.PixelsPerMicron = pixelsPerMicron;
				var t = new Thread(() => { using (var g = Graphics.FromImage(bmp)) Snap.Call(ruler, "RulerControl_Paint", ruler, new PaintEventArgs(g, new Rectangle(0, 0, 216, 40))); });
				t.IsBackground = true;
				t.Start();
				return t.Join(5000);
			};
			Assert.True(paint(5));
			Func<int, int, bool> black = (x, y) => bmp.GetPixel(x, y).ToArgb() == Color.Black.ToArgb();
			// At 5 px per micron, x 50 is 10 um and x 55 is 11 um; only the long tick reaches down
			// to y 15, while both reach y 5.
			Assert.True(black(50, 15), "a long tick at 10 um");
			Assert.False(black(55, 15), "a short one at 11 um");
			Assert.True(black(55, 5));
			Assert.True(paint(0), "no scale: the paint ends");
		}

		[Fact]
		public void AutoScanMenuShowsTheLicenceRefusal()
		{
			var host = Host.Start();
			try
			{
				var texts = Host.AnswerMessageBoxes(() => host.Panel.DisplayAutoScanTiledForm());
				Assert.Contains(texts, t => t.Contains("licence"));
				Assert.False(host.GetApiInterface(1).AutoScanOpened);
			}
			finally { host.Close(); }
		}
	}
}
