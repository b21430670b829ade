using System;
using System.Drawing;
using System.Windows.Forms;
using P3API;

namespace ObserveTools
{
	/// <summary>
	/// The Inspect Options dialog: one tab page per inspectOptionPages value. The fluorescence and
	/// illumination pages edit the panel's fields for that mode and the others the instrument's
	/// 1.5x magnifier and autofocus tracking; all of these are written on OK. The exposure goes
	/// live through the panel's SetBrightness, which holds it as a temporary value until
	/// CloseOptionsProc; Cancel puts back the exposure the dialog opened with. Closing the window
	/// any other way counts as Cancel.
	/// </summary>
	public class InspectOptions : System.Windows.Forms.Form
	{
		private readonly P3api api;
		private readonly UserControlObserveTools1 owner;
		private readonly TabControl tabControl = new TabControl();
		private readonly CheckBox fluoLampOn, fluoTimed, brightLampOn, afTracking, magnifier;
		private readonly NumericUpDown fluoLamp, fluoGain, fluoSnapGain, fluoIntensity, fluoExposure, brightLamp, brightGain, brightExposure;
		private bool update = false, magnifierChanged = false;
		private readonly float exposure;

		public InspectOptions(P3api api, UserControlObserveTools1 owner, inspectOptionPages page)
		{
			this.api = api;
			this.owner = owner;
			exposure = owner.fluorOn ? owner.fluoBrightness : owner.brightBrightness;
			Text = "Inspect Options";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = ShowInTaskbar = false;
			ClientSize = new Size(300, 250);
			tabControl.SetBounds(4, 4, 292, 208);
			Controls.Add(tabControl);
			int gStart = 0, gMin = 0, gMax = 0, gain = 0;
			api.GetGainRange(ref gStart, ref gMin, ref gMax, ref gain);
			float bMin = 0, bMax = 0, bInc = 0, bDelta = 0;
			bool linear = false;
			api.GetBrightnessRange(ref bMin, ref bMax, ref bInc, ref linear, ref bDelta);

			TabPage p = Page(inspectOptionPages.tabPageFluor, "Fluorescence");
			fluoLampOn = Check(p, "Lamp on", owner.fluoLampOn);
			fluoLamp = Number(p, "Lamp intensity", 0, 100, 0, owner.fluoLampIntensity);
			fluoGain = Number(p, "Camera gain", gMin, gMax, 0, owner.fluoCameraGain);
			fluoSnapGain = Number(p, "Snapshot gain", gMin, gMax, 0, owner.fluoSnapCameraGain);
			fluoTimed = Check(p, "Timed exposure", owner.fluoTimedExposure);
			fluoIntensity = Number(p, "Intensity (1-3)", 1, 3, 0, owner.fluoIntensity);
			fluoExposure = Number(p, "Exposure (s)", bMin, bMax, 4, owner.tempfluoBrightness);
			p = Page(inspectOptionPages.tabPageIllumination, "Illumination");
			brightLampOn = Check(p, "Lamp on", owner.brightLampOn);
			brightLamp = Number(p, "Lamp intensity", 0, 100, 0, owner.brightLampIntensity);
			brightGain = Number(p, "Camera gain", gMin, gMax, 0, owner.brightCameraGain);
			brightExposure = Number(p, "Exposure (s)", bMin, bMax, 4, owner.tempbrightBrightness);
			afTracking = Check(Page(inspectOptionPages.tabPageFocus, "Focus"), "Autofocus after objective change", api.AFTracking);
			magnifier = Check(Page(inspectOptionPages.tabPageMagnification, "Magnification"), "1.5x magnifier", api.hardware.LensMagnifier);

			fluoExposure.ValueChanged += delegate { owner.SetBrightness((float)fluoExposure.Value); };
			brightExposure.ValueChanged += delegate { owner.SetBrightness((float)brightExposure.Value); };
			tabControl.SelectedTab = tabControl.TabPages[page.ToString()];
			tabControl.SelectedIndexChanged += delegate
			{
				owner.OptionsTab = (inspectOptionPages)Enum.Parse(typeof(inspectOptionPages), tabControl.SelectedTab.Name);
			};
			Button ok = new Button(), cancel = new Button();
			ok.Text = "OK";
			ok.SetBounds(136, 218, 75, 24);
			ok.Click += delegate { Commit(); update = true; Close(); };
			cancel.Text = "Cancel";
			cancel.SetBounds(218, 218, 75, 24);
			cancel.Click += delegate { Close(); };
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		private void Commit()
		{
			owner.fluoLampOn = fluoLampOn.Checked;
			owner.fluoLampIntensity = (int)fluoLamp.Value;
			owner.fluoCameraGain = (int)fluoGain.Value;
			owner.fluoSnapCameraGain = (int)fluoSnapGain.Value;
			owner.fluoTimedExposure = fluoTimed.Checked;
			owner.fluoIntensity = (int)fluoIntensity.Value;
			owner.brightLampOn = brightLampOn.Checked;
			owner.brightLampIntensity = (int)brightLamp.Value;
			owner.brightCameraGain = (int)brightGain.Value;
			api.AFTracking = afTracking.Checked;
			magnifierChanged = api.hardware.LensMagnifier != magnifier.Checked;
			api.hardware.LensMagnifier = magnifier.Checked;
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed(e);
			// Put back while the dialog still counts as open, so only the discarded temporary value
			// changes; in phase contrast and DIC, where CloseOptionsProc restores nothing, this
			// undoes the preview.
			if (!update)
				owner.SetBrightness(exposure);
			owner.OptionsOpened = false;
			owner.CloseOptionsProc(update);
			// The same exposure compensation as the panel's 1.5x box.
			if (magnifierChanged)
				owner.SetBrightness(api.hardware.GetNewBrightness());
		}

		private TabPage Page(inspectOptionPages id, string text)
		{
			TabPage p = new TabPage(text);
			p.Name = id.ToString();
			tabControl.TabPages.Add(p);
			return p;
		}
		/// <summary>Adds a labelled row to a page.</summary>
		private T Row<T>(TabPage p, string text, T c) where T : Control
		{
			int y = 8 + 26 * (p.Controls.Count / 2);
			Label l = new Label();
			l.Text = text;
			l.SetBounds(8, y + 3, 180, 20);
			c.SetBounds(190, y, 80, 20);
			p.Controls.Add(l);
			p.Controls.Add(c);
			return c;
		}
		private CheckBox Check(TabPage p, string text, bool on)
		{
			CheckBox c = Row(p, text, new CheckBox());
			c.Checked = on;
			return c;
		}
		/// <summary>A number box; a stored value outside the range shows at the nearer end.</summary>
		private NumericUpDown Number(TabPage p, string text, float min, float max, int decimals, float value)
		{
			NumericUpDown n = Row(p, text, new NumericUpDown());
			n.DecimalPlaces = decimals;
			n.Increment = decimals > 0 ? 0.001m : 1;
			n.Minimum = (decimal)min;
			n.Maximum = (decimal)max;
			n.Value = (decimal)Math.Max(min, Math.Min(max, value));
			return n;
		}
	}
}
