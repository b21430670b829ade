using System;
using System.IO;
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
				string data = Path.Combine(Path.GetTempPath(), "xt-tests", Guid.NewGuid().ToString("N"));
				Directory.CreateDirectory(data);
				if (instrumentSettings != null) File.WriteAllText(Path.Combine(data, "InstrumentSettings.xml"), instrumentSettings);
				var host = new MainForm(data);
				host.Show();
				Host.Pump();
				try
				{
					var api = host.GetApiInterface(1);
					var slider = Host.Field<MagSlider>(host.Panel, "magSlider1");
					int installed = 0;
					foreach (string name in api.hardware.TurretNames) if (name != "") installed++;
					Assert.Equal(installed, slider.StopCount);
					Assert.Equal("2", Host.Field<System.Windows.Forms.Label>(host.Panel, "labelZoom").Text);
				}
				finally { host.Close(); }
			}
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
