/*
 * Tests the Inspect panel of the example host by calling its private handlers through reflection.
 * Results are read back from the instrument's hardware state, the panel's labels, the status bar
 * and the ParentNotified notes. Each test goes through Run, which builds the host on a new data
 * folder, lets an optional setup change the api before the panel loads, runs the test and then
 * closes any Options dialog and the host. Slider stops become y coordinates, and timers are ticked
 * by hand so that hold delays are counted in ticks, not time. Message boxes are answered
 * automatically so that modal prompts return.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using CommonTypesParms;
using FileManager;
using ObserveTools;
using P3API;
using P3Controls;
using XTHost;
using Xunit;

namespace XT.Tests
{
	/// <summary>The Inspect panel's jobs in the example host, driven through its handlers.</summary>
	public class InspectPanelTests
	{
		static readonly EventArgs E = EventArgs.Empty;
		/// <summary>
		/// Handlers that only look at the button get these two arguments, with y fixed at 0.
		/// </summary>
		static readonly MouseEventArgs Left = Mouse(MouseButtons.Left, 0), Right = Mouse(MouseButtons.Right, 0);
		/// <summary>
		/// Click count 1, x 10 and wheel delta 0; y is cut to an int, so fractional stop positions
		/// lose their fraction here.
		/// </summary>
		static MouseEventArgs Mouse(MouseButtons b, float y) { return new MouseEventArgs(b, 1, 10, (int)y, 0); }

		/// <summary>Starts the host like Host.Start, with the instrument set up before the panel loads.</summary>
		static void Run(Action<MainForm, P3api, UserControlObserveTools1> test, Action<P3api> setup = null)
		{
			var host = new MainForm(Path.Combine(Path.GetTempPath(), "xt-tests", Guid.NewGuid().ToString("N")));
			// The api is taken before Show so that setup can change turret tables, flags or
			// installed parts before the panel reads them while loading.
			var api = host.GetApiInterface(1);
			if (setup != null) setup(api);
			host.Show();
			Host.Pump();
			try { test(host, api, host.Panel); }
			finally
			{
				// The dialog is closed even when the test fails, because Options() uses Single and
				// would find two dialogs in the next test.
				foreach (var f in Application.OpenForms.OfType<InspectOptions>().ToList()) f.Close();
				host.Close();
			}
		}
		/// <summary>
		/// Matches only on name and argument count, searching the declared methods of each type up
		/// the base chain, so null can stand in for a sender. Exceptions reach the test wrapped in
		/// TargetInvocationException.
		/// </summary>
		static object Call(object o, string name, params object[] a)
		{
			for (var t = o.GetType(); t != null; t = t.BaseType)
			{
				var m = t.GetMethods(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == a.Length);
				if (m != null) return m.Invoke(o, a);
			}
			throw new ArgumentException(name);
		}
		static T F<T>(object o, string name) { return Host.Field<T>(o, name); }
		static string Text(UserControlObserveTools1 p, string label) { return F<Label>(p, label).Text; }
		/// <summary>A user's click on a check box or radio button.</summary>
		static void Click(UserControlObserveTools1 p, string control) { Call(F<Control>(p, control), "OnClick", E); Host.Pump(); }
		/// <summary>
		/// Every message box shown during act is closed with OK, and its text is returned in order.
		/// </summary>
		static List<string> Answer(Action act) { return Host.AnswerMessageBoxes(act); }
		internal static MagSlider Slider(UserControlObserveTools1 p) { return F<MagSlider>(p, "magSlider1"); }
		/// <summary>
		/// Stops are spread evenly from 15 px above the bottom (stop 1) to 15 px below the top
		/// (last stop). For Height 330 and 5 stops: usable 300, spacing 75, stop 1 at y 315 and
		/// stop 3 at y 165. Fractional stops give positions between them, which the zoom drag uses.
		/// </summary>
		static float StopY(MagSlider s, float stop) { return s.Height - 15 - (stop - 1) * (s.Height - 30f) / (s.StopCount - 1); }
		/// <summary>A click on a slider stop (1-based); the lens change completes on the UI thread.</summary>
		internal static void Slide(MagSlider s, int stop)
		{
			// Down and up at the same y make a click, not a drag. The pump afterwards lets the
			// lens change finish on the UI thread before anything is asserted.
			Call(s, "OnMouseDown", Mouse(MouseButtons.Left, StopY(s, stop)));
			Call(s, "OnMouseUp", Mouse(MouseButtons.Left, StopY(s, stop)));
			Host.Pump();
		}
		static List<Tuple<userControlClicks, object>> Notes(P3api api)
		{
			var n = new List<Tuple<userControlClicks, object>>();
			// The sender is dropped and each click kind is kept with its value. The list keeps
			// growing for as long as the api lives.
			api.ParentNotified += (c, s, v) => n.Add(Tuple.Create(c, v));
			return n;
		}
		/// <summary>
		/// The second out value of GetFocusBrightness is the brightness index; focus is discarded.
		/// </summary>
		static float Index(P3api api) { float f = 0, i = 0; api.GetFocusBrightness(ref f, ref i); return i; }
		/// <summary>
		/// Exposure in seconds of logarithmic step n. For example, Steps(20) ≈ 0.0001 × 23.4 ≈
		/// 0.00234 s, which the label shows as "2.3ms".
		/// </summary>
		static float Steps(int n) { return (float)(0.0001 * Math.Pow(1.1707, n)); }
		/// <summary>
		/// The pump lets a dialog that has just been opened appear in OpenForms. Single fails when
		/// there are none or more than one.
		/// </summary>
		static InspectOptions Options() { Host.Pump(); return Application.OpenForms.OfType<InspectOptions>().Single(); }
		static string Page(InspectOptions d) { return F<TabControl>(d, "tabControl").SelectedTab.Name; }
		static void Press(InspectOptions d, string text) { d.Controls.OfType<Button>().Single(b => b.Text == text).PerformClick(); Host.Pump(); }

		[Fact]
		public void SliderChangesObjectiveAndRefreshesFocusRangeAndBrightness()
		{
			Run((h, api, p) =>
			{
				var notes = Notes(api);
				// FocusMax is set before the slide, so focusMaxz reading 8000 afterwards shows
				// that the panel re-reads the focus range on a lens change.
				api.hardware.FocusMax = 8000;
				p.SetBrightness(0.01f);
				Slide(Slider(p), 3);
				Assert.Equal(3, api.hardware.TurretSlot);
				Assert.Equal(3, Slider(p).get_CurLens(true));
				Assert.Equal("10", Text(p, "labelZoom"));
				Assert.Equal(8000f, F<float>(p, "focusMaxz"));
				// 2x to 10x: five times the exposure, and the label shows it.
				Assert.Equal(0.05f, api.hardware.Exposure, 4);
				Assert.Equal("0.050s", Text(p, "labelBrightnessValue"));
				Assert.Equal("Current turret=3, obj.mag=10X", h.StatusBar.Text);
				// This change is reported to the parent with the value 2.
				Assert.Contains(notes, n => n.Item1 == userControlClicks.conObjectiveChanged && (int)n.Item2 == 2);
			});
		}

		[Fact]
		public void ObjectiveChangedByTheHostMovesSliderAndLabel()
		{
			Run((h, api, p) =>
			{
				string name = "";
				// The host moves the turret itself and then tells the panel. Index 3 selects
				// slider stop 4 (20x), while the slider's stop 3 selected turret slot 3 in the
				// test above.
				api.hardware.MoveTurret(3, ref name);
				p.ObjectiveChangedExternally(3);
				Assert.Equal(4, Slider(p).get_CurLens(true));
				Assert.Equal("20", Text(p, "labelZoom"));
			});
		}

		[Fact]
		public void RefusedObjectiveChangeReportsAndSnapsBack()
		{
			Run((h, api, p) =>
			{
				api.StagePosition = containerPosition.Present;
				// Both refusals must leave the turret slot and the slider stop at 1. The second
				// expected text comes from GetMessage, so it does not depend on wording.
				Assert.Contains("not allowed at the Present", Answer(() => Slide(Slider(p), 3)).Single());
				Assert.Equal(1, api.hardware.TurretSlot);
				Assert.Equal(1, Slider(p).get_CurLens(true));
				api.StagePosition = containerPosition.Load;
				Assert.Equal(api.GetMessage(msgID.ObservetoolsIsMosaicON), Answer(() => Slide(Slider(p), 3)).Single());
				Assert.Equal(1, api.hardware.TurretSlot);
				Assert.Equal(1, Slider(p).get_CurLens(true));
			});
		}

		[Fact]
		public void SliderOffersTheObjectivesGetAvailableLensesReports()
		{
			Run((h, api, p) =>
			{
				var s = Slider(p);
				// The panel builds the stops from the setup tables below and skips slots with an
				// empty name and objective -1, which leaves three lenses.
				Assert.Equal(new[] { "4x", "20x", "100x" }, F<string[]>(s, "labels"));
				Assert.Equal(new[] { 500, 500, 200 }, F<int[]>(s, "zoomSteps").Take(3));
				Assert.Equal(1, api.hardware.TurretSlot);   // no 2x: the turret stays
				Slide(s, 3);
				// The third stop selects the objective listed for that slot in TurretObjective
				// (6), not the slot number.
				Assert.Equal(6, api.hardware.CurrentObjective);
				Assert.Equal("100", Text(p, "labelZoom"));
			}, api =>
			{
				// The setup runs before Show, so the panel loads with these tables.
				api.hardware.TurretNames = new[] { "Plan 4X", "", "Plan 20X", "Oil 100X", "", "" };
				api.hardware.TurretObjective = new[] { 1, -1, 3, 6, -1, -1 };
			});
		}

		[Fact]
		public void SliderZoomAndMagnifierSetTheLabel()
		{
			Run((h, api, p) =>
			{
				var notes = Notes(api);
				var s = Slider(p);
				p.SetBrightness(0.004f);
				Slide(s, 3);
				// Dragging from stop 3 to stop 3.3 zooms within the 10x lens: the label shows 10 ×
				// 1.3 = 13, and the zoom factor is reported as conScaleObjective.
				Call(s, "OnMouseDown", Mouse(MouseButtons.Left, StopY(s, 3)));
				Call(s, "OnMouseMove", Mouse(MouseButtons.Left, StopY(s, 3.3f)));
				Call(s, "OnMouseUp", Mouse(MouseButtons.Left, StopY(s, 3.3f)));
				Assert.Equal("13", Text(p, "labelZoom"));
				Assert.Equal(1.3f, (float)notes.Last(n => n.Item1 == userControlClicks.conScaleObjective).Item2, 1);
				Assert.Contains("1.5X", Answer(() => Click(p, "checkBox15Xmag")).Single());
				Assert.True(api.hardware.LensMagnifier);
				Assert.Equal("19", Text(p, "labelZoom"));
				// 0.004 s × 5 for 2x to 10x = 0.02 s, then × 1.5² = 2.25 for the magnifier gives
				// 0.045 s. The zoom drag does not change the exposure.
				Assert.Equal(0.045f, api.hardware.Exposure, 4);
				Assert.Equal("0.045s", Text(p, "labelBrightnessValue"));
			});
		}

		[Fact]
		public void FocusButtonsStepByDepthOfFieldAndHoldAcceleratesInsideTheRange()
		{
			Run((h, api, p) =>
			{
				// Starting from focus 5000, one press moves one depth of field (50 at 2x),
				// switches the trackball off and starts the repeat timer.
				Call(p, "buttonFocusBottom_MouseDown", null, Left);
				Assert.Equal(5050f, api.hardware.FocusZ);   // one depth of field of the 2x
				Assert.Equal("5050", Text(p, "labelFocusValue"));
				Assert.True(F<Timer>(p, "timerFocus").Enabled);
				Assert.False(api.hardware.TrackballOn);
				// The first six ticks are the hold delay and do not move focus. The seventh tick
				// is the first accelerated step.
				for (int i = 0; i < 6; i++) Call(p, "timerFocus_Tick", null, E);
				Assert.Equal(5050f, api.hardware.FocusZ);
				Call(p, "timerFocus_Tick", null, E);
				Assert.Equal(5350f, api.hardware.FocusZ);   // after 600 ms: 3 x 100
				for (int i = 0; i < 20; i++) Call(p, "timerFocus_Tick", null, E);
				// Twenty more ticks would pass the range, so focus stops at FocusMax (10000).
				Assert.Equal(api.hardware.FocusMax, api.hardware.FocusZ);
				Assert.Equal("10000", Text(p, "labelFocusValue"));
				Call(p, "buttonFocusBottom_MouseUp", null, Left);
				Assert.False(F<Timer>(p, "timerFocus").Enabled);
				Assert.True(api.hardware.TrackballOn);
				Call(p, "buttonFocusBottom_MouseDown", null, Left);
				// A press at FocusMax stays there. The press on the top button that follows goes
				// down one depth of field to 9950.
				Call(p, "buttonFocusBottom_MouseUp", null, Left);
				Assert.Equal(api.hardware.FocusMax, api.hardware.FocusZ);
				Call(p, "buttonFocusTop_MouseDown", null, Left);
				Call(p, "buttonFocusTop_MouseUp", null, Left);
				Assert.Equal("9950", Text(p, "labelFocusValue"));
			});
		}

		[Fact]
		public void AutofocusFromButtonAndAfterLensChangeWithTracking()
		{
			Run((h, api, p) =>
			{
				Call(p, "buttonFocusMiddle_Click", null, E);
				// BestFocusAt is the expected focus for the current stage position, and the label
				// shows it without decimals.
				float best = api.hardware.BestFocusAt(api.hardware.StageX, api.hardware.StageY);
				Assert.Equal(best, api.hardware.FocusZ);
				Assert.Equal(best.ToString("#0"), Text(p, "labelFocusValue"));
				api.AFTracking = true;
				api.hardware.StageX += 5000;
				// With AFTracking on, a lens change alone refocuses at the moved stage position.
				Slide(Slider(p), 2);
				best = api.hardware.BestFocusAt(api.hardware.StageX, api.hardware.StageY);
				Assert.Equal(best, api.hardware.FocusZ);
				Assert.Equal(best.ToString("#0"), Text(p, "labelFocusValue"));
			});
		}

		[Fact]
		public void BrightnessButtonsStepLogarithmicallyUpToTheRangeAndFormatTheLabel()
		{
			Run((h, api, p) =>
			{
				p.SetBrightness(0.001f);
				// Short exposures are shown in milliseconds with one decimal; longer ones, such as
				// 0.030 s, are shown in seconds with three decimals.
				Assert.Equal("1.0ms", Text(p, "labelBrightnessValue"));
				Call(p, "buttonBrightTop_MouseDown", null, Left);
				Call(p, "timerBrightness_Tick", null, E);
				// 0.001 s is step 15; the range's delta adds 5 steps of 1.1707.
				Assert.Equal(Steps(20), api.hardware.Exposure, 6);
				Assert.Equal("2.3ms", Text(p, "labelBrightnessValue"));
				// Twelve more ticks of 5 steps would reach step 80, about 29 s, so the exposure
				// stops at the 2 s top of the range.
				for (int i = 0; i < 12; i++) Call(p, "timerBrightness_Tick", null, E);
				Assert.Equal(2f, api.hardware.Exposure);
				Assert.Equal("2.000s", Text(p, "labelBrightnessValue"));
				Call(p, "buttonBrightTop_MouseUp", null, Left);
				Assert.False(F<Timer>(p, "timerBrightness").Enabled);
				Call(p, "buttonBrightBottom_MouseDown", null, Left);
				Call(p, "timerBrightness_Tick", null, E);
				Call(p, "buttonBrightBottom_MouseUp", null, Left);
				// The clamped 2 s counts as step 63 (log base 1.1707 of 20000 ≈ 62.8), so one tick
				// down gives Steps(58) ≈ 0.93 s.
				Assert.Equal(Steps(63 - 5), api.hardware.Exposure, 5);
			});
		}

		[Fact]
		public void LinearBrightnessStepsByDeltaAndClampsAtTheMinimum()
		{
			Run((h, api, p) =>
			{
				p.SetBrightness(12);
				Call(p, "buttonBrightTop_MouseDown", null, Left);
				Call(p, "timerBrightness_Tick", null, E);
				// In linear mode a tick adds the delta of 5 to the exposure value itself: 12
				// becomes 17.
				Assert.Equal(17f, api.hardware.Exposure);
				Call(p, "buttonBrightBottom_MouseDown", null, Left);
				for (int i = 0; i < 4; i++) Call(p, "timerBrightness_Tick", null, E);
				Call(p, "buttonBrightBottom_MouseUp", null, Left);
				// 17 less four steps of 5 would be -3, so the value is clamped at the minimum of
				// 0.
				Assert.Equal(0f, api.hardware.Exposure);
			}, api => api.LinearBrightness = true);
		}

		[Fact]
		public void AutoBrightnessReachesTheDefaultOrTheSavedTarget()
		{
			Run((h, api, p) =>
			{
				p.SetAutoBrightnessToDefault();   // 120 in InstrumentSettings.xml
				Call(p, "buttonBrightMiddle_Click", null, E);
				// Auto brightness adjusts the exposure until the brightness index is within 2 of
				// the target.
				Assert.InRange(Index(api), 118, 122);
				Assert.Equal(api.hardware.Exposure, p.brightBrightness);   // the panel learns the exposure reached
				p.SetBrightness(0.005f);
				// The index reached at 0.005 s becomes the new auto target, and the next auto run
				// must return near it from 0.05 s.
				p.SaveAutoBrightnessIndex();
				float target = Index(api);
				p.SetBrightness(0.05f);
				Call(p, "buttonBrightMiddle_Click", null, E);
				Assert.InRange(Index(api), target - 2, target + 2);
			});
		}

		[Fact]
		public void MouseWheelOverFocusOrBrightnessButtons()
		{
			Run((h, api, p) =>
			{
				// Entering a button group decides what the host's mouse wheel drives. A +120 notch
				// lowers focus by one depth of field, 5000 to 4950.
				Call(p, "buttonFocusAll_MouseEnter", null, E);
				Call(h, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, 120));
				Assert.Equal(4950f, api.hardware.FocusZ);
				Assert.Equal("4950", Text(p, "labelFocusValue"));
				Call(p, "buttonBrightAll_MouseEnter", null, E);
				p.SetBrightness(0.001f);
				Call(h, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, -120));
				// A -120 notch from step 15 (0.001 s) moves five steps down, to Steps(10) ≈
				// 0.00048 s.
				Assert.Equal(Steps(10), api.hardware.Exposure, 6);
			});
		}

		[Fact]
		public void FluorescenceOnAndOffSwitchLampShutterGainAndExposure()
		{
			Run((h, api, p) =>
			{
				var hw = api.hardware;
				p.SetBrightness(0.01f);
				int lamp = hw.LampPower;
				// These fields are the values applied when fluorescence is switched on.
				// brightCameraGain is the gain restored when it is switched off.
				p.fluoLampIntensity = 30; p.fluoCameraGain = 200; p.fluoBrightness = 0.2f; p.fluoIntensity = 2; p.brightCameraGain = 20;
				Click(p, "checkBoxFluorOn");
				Assert.True(hw.FluorOn && hw.ShutterOpen);
				Assert.Equal(new[] { 30, 200, 2 }, new[] { hw.LampPower, hw.Gain, hw.FluorIntensity });
				Assert.Equal(0.2f, hw.Exposure);
				Assert.Equal("0.200s", Text(p, "labelBrightnessValue"));
				Assert.Same(F<object>(p, "fluorONImage"), F<CheckBox>(p, "checkBoxFluorOn").Image);
				Click(p, "checkBoxFluorOn");
				Assert.False(hw.FluorOn || hw.ShutterOpen);
				// Switching off restores the lamp power read before and the brightfield gain and
				// exposure.
				Assert.Equal(new[] { lamp, 20 }, new[] { hw.LampPower, hw.Gain });
				Assert.Equal(0.01f, hw.Exposure);
				Assert.Equal("10.0ms", Text(p, "labelBrightnessValue"));
				Assert.Same(F<object>(p, "fluorOFFImage"), F<CheckBox>(p, "checkBoxFluorOn").Image);
				p.fluoTimedExposure = true;
				// With timed exposure the fluorescence turns on but the shutter stays closed
				// between snapshots.
				Click(p, "checkBoxFluorOn");
				Assert.True(hw.FluorOn);
				Assert.False(hw.ShutterOpen);   // opened only for the snapshot
			});
		}

		[Fact]
		public void FilterCubesEnabledFromTurretSetupAndChoiceMovesTurret()
		{
			Run((h, api, p) =>
			{
				string[] cubes = { "Red", "Green", "Blue", "UV", "TriplePass", "OPT" };
				Func<bool[]> enabled = () => cubes.Select(c => F<RadioButton>(p, "radioButtonFluo" + c).Enabled).ToArray();
				// Every cube is disabled while fluorescence is off. Switching on enables only the
				// four cubes the turret setup provides, so TriplePass and OPT stay disabled.
				Assert.Equal(new bool[6], enabled());
				Click(p, "checkBoxFluorOn");
				Assert.Equal(new[] { true, true, true, true, false, false }, enabled());
				Click(p, "radioButtonFluoGreen");
				Assert.Equal(FluorescenceType.Green, api.hardware.FluoFilter);
				Click(p, "checkBoxFluorOn");
				Assert.Equal(new bool[6], enabled());
				// Switching off clears the filter choice as well as disabling the cubes.
				Assert.Equal(FluorescenceType.Unknown, api.hardware.FluoFilter);
			});
		}

		[Fact]
		public void PhaseContrastAndDicMoveCondenserDiffuserAndAnalyzer()
		{
			Run((h, api, p) =>
			{
				var hw = api.hardware;
				// The diffuser is taken out for phase contrast and put back to its earlier value
				// of 1 when phase contrast is switched off.
				hw.Diffuser = 1;
				Assert.Empty(Answer(() => Click(p, "checkBoxPC")));
				Assert.Equal(CondenserType.PhaseContrast, hw.Condenser);
				Assert.Equal(0, hw.Diffuser);
				Assert.Empty(Answer(() => Click(p, "checkBoxPC")));
				Assert.Equal(CondenserType.Unknown, hw.Condenser);
				Assert.Equal(1, hw.Diffuser);
				Assert.Contains("slide the Polarizer left", Answer(() => Click(p, "checkBoxDIC")).Single());
				// DIC puts the analyzer in the filter turret, the DIC condenser in place and sets
				// DicEnabled; switching off reverses all three. Each change comes with one
				// polarizer prompt.
				Assert.Equal(new object[] { FluorescenceType.Analyzer, CondenserType.DIC, true }, new object[] { hw.FluoFilter, hw.Condenser, api.DicEnabled });
				Assert.Contains("slide the Polarizer right", Answer(() => Click(p, "checkBoxDIC")).Single());
				Assert.Equal(new object[] { FluorescenceType.Unknown, CondenserType.Unknown, false }, new object[] { hw.FluoFilter, hw.Condenser, api.DicEnabled });
			});
		}

		[Fact]
		public void WithoutMotorisedCondenserPhaseContrastAsksTheUser()
		{
			Run((h, api, p) =>
			{
				// Without a motorised phase contrast condenser, each switch asks the user to move
				// the condenser. Switching off records Brightfield, not Unknown as the motorised
				// path does.
				Assert.Contains("appropriate condenser", Answer(() => Click(p, "checkBoxPC")).Single());
				Assert.Contains("position A for brightfield", Answer(() => Click(p, "checkBoxPC")).Single());
				Assert.Equal(CondenserType.Brightfield, api.hardware.Condenser);
			}, api => api.hardware.PhaseContrastInstalled = false);
		}

		[Fact]
		public void DicSwitchesFluorescenceOff()
		{
			Run((h, api, p) =>
			{
				Click(p, "checkBoxFluorOn");
				Answer(() => Click(p, "checkBoxDIC"));
				// DIC must switch fluorescence off in the panel flag, the lamp and the shutter,
				// and reset the button image, because the analyzer takes the filter position.
				Assert.False(p.fluorOn || api.hardware.FluorOn || api.hardware.ShutterOpen);
				Assert.Same(F<object>(p, "fluorOFFImage"), F<CheckBox>(p, "checkBoxFluorOn").Image);
				Assert.Equal(FluorescenceType.Analyzer, api.hardware.FluoFilter);
			});
		}

		[Fact]
		public void EachModeGetsBackItsOwnLampAndExposure()
		{
			Run((h, api, p) =>
			{
				var hw = api.hardware;
				p.SetBrightness(0.01f);
				hw.SetLampPower(40);
				Click(p, "checkBoxPC");
				p.SetBrightness(0.05f);
				hw.SetLampPower(70);
				for (int i = 0; i < 2; i++)
				{
					// Motorised switching shows no message box, so no answer is needed. The loop
					// runs twice to show that each mode's lamp and exposure come back on every
					// switch, not only the first.
					Click(p, "checkBoxPC");   // off: brightfield back
					Assert.Equal(new object[] { 40, 0.01f, "10.0ms" }, new object[] { hw.LampPower, hw.Exposure, Text(p, "labelBrightnessValue") });
					Click(p, "checkBoxPC");   // on: phase contrast back
					Assert.Equal(new object[] { 70, 0.05f, "0.050s" }, new object[] { hw.LampPower, hw.Exposure, Text(p, "labelBrightnessValue") });
				}
			});
		}

		[Fact]
		public void OptionsOpenOnTheAskedPageAndCommitOnOkOnly()
		{
			Run((h, api, p) =>
			{
				p.SetBrightness(0.01f);
				// The first menu item opens Options on the Illumination page. DisplayOptions while
				// the dialog is open reuses the same dialog.
				h.Menu.MenuItems[0].MenuItems[0].PerformClick();
				var d = Options();
				Assert.Equal("tabPageIllumination", Page(d));
				p.DisplayOptions(inspectOptionPages.tabPageFocus);
				Assert.Same(d, Options());
				F<NumericUpDown>(d, "brightExposure").Value = 0.02m;
				// Changing a value applies it to the hardware at once. Cancel must then restore
				// the exposure, and the panel's fields must keep their earlier values (lamp 50).
				Assert.Equal(0.02f, api.hardware.Exposure);   // live preview
				F<NumericUpDown>(d, "brightLamp").Value = 77;
				F<TabControl>(d, "tabControl").SelectedTab = F<TabControl>(d, "tabControl").TabPages["tabPageFluor"];
				// Changing the tab updates OptionsTab on the panel while the dialog is still open.
				Assert.Equal(inspectOptionPages.tabPageFluor, p.OptionsTab);
				Press(d, "Cancel");
				Assert.False(p.OptionsOpened);
				Assert.Equal(new object[] { 0.01f, 50, 0.01f }, new object[] { p.brightBrightness, p.brightLampIntensity, api.hardware.Exposure });

				// Right-clicking the slider opens the Magnification page. The focus button's right
				// click opens the Focus page.
				Call(Slider(p), "OnMouseUp", Right);
				d = Options();
				Assert.Equal("tabPageMagnification", Page(d));
				F<CheckBox>(d, "magnifier").Checked = true;
				Press(d, "OK");
				Assert.True(api.hardware.LensMagnifier && F<CheckBox>(p, "checkBox15Xmag").Checked);
				Assert.Equal("3", Text(p, "labelZoom"));
				// 0.01 s × 2.25 for the 1.5x magnifier at 2x, with the label showing 2 × 1.5 = 3.
				Assert.Equal(0.0225f, api.hardware.Exposure, 5);   // compensated as the panel's 1.5x box does
				Assert.Equal(api.hardware.Exposure, p.brightBrightness);

				Call(p, "buttonFocusTop_MouseUp", null, Right);
				d = Options();
				Assert.Equal("tabPageFocus", Page(d));
				F<CheckBox>(d, "afTracking").Checked = true;
				Press(d, "OK");
				Assert.True(api.AFTracking);

				F<Button>(p, "button1").PerformClick();
				d = Options();
				F<NumericUpDown>(d, "brightExposure").Value = 0.03m;
				F<NumericUpDown>(d, "brightLamp").Value = 77;
				Press(d, "OK");
				Assert.Equal(new object[] { 0.03f, 77, 0.03f, 77 }, new object[] { p.brightBrightness, p.brightLampIntensity, api.hardware.Exposure, api.hardware.LampPower });
				// Phase contrast has its own settings, so the magnifier and Cancel are checked
				// again in that mode.
				Answer(() => Click(p, "checkBoxPC"));   // the magnifier follows in phase contrast too
				Call(Slider(p), "OnMouseUp", Right);
				F<CheckBox>(Options(), "magnifier").Checked = false;
				Press(Options(), "OK");
				Assert.False(F<CheckBox>(p, "checkBox15Xmag").Checked);
				float pc = api.hardware.Exposure;   // Cancel in phase contrast takes the preview back
				string shown = Text(p, "labelBrightnessValue");
				F<Button>(p, "button1").PerformClick();
				F<NumericUpDown>(Options(), "brightExposure").Value = 0.5m;
				Press(Options(), "Cancel");
				Assert.Equal(new object[] { pc, shown }, new object[] { api.hardware.Exposure, Text(p, "labelBrightnessValue") });
				Answer(() => Click(p, "checkBoxPC"));
				// Switching phase contrast off stores its exposure. Because it matches pc, the
				// cancelled 0.5 s preview was not kept.
				Assert.Equal(pc, F<XTIlluminationModeSettings>(p, "PhaseContrastSettings").Brightness);
			});
		}

		[Fact]
		public void OkOnFluorescencePageDerivesSnapshotExposureFromGains()
		{
			Run((h, api, p) =>
			{
				// With fluorescence on, button1 opens Options on the Fluorescence page.
				Click(p, "checkBoxFluorOn");
				F<Button>(p, "button1").PerformClick();
				var d = Options();
				Assert.Equal("tabPageFluor", Page(d));
				F<NumericUpDown>(d, "fluoGain").Value = 400;
				F<NumericUpDown>(d, "fluoSnapGain").Value = 100;
				F<NumericUpDown>(d, "fluoExposure").Value = 0.1m;
				Press(d, "OK");
				// (400 - 100) / 150 = 2 doublings.
				Assert.Equal(0.4f, p.fluoSnapBrightness, 5);
				Assert.Equal(new object[] { 400, 0.1f }, new object[] { api.hardware.Gain, api.hardware.Exposure });
			});
		}

		[Fact]
		public void SettingsSurviveLogoffAndLoginAndAShortFileLeavesTheRest()
		{
			Run((h, api, p) =>
			{
				p.fluoLampOn = false; p.fluoLampIntensity = 33; p.fluoTimedExposure = true;
				p.brightBrightness = 0.03f; p.brightLampIntensity = 44; p.brightCameraGain = 222;
				api.SetVideoProperties(new camVCDprops { Hue = 77, Saturation = 40, WhitebalBlue = 20, WhitebalRed = 30 });
				p.SetBrightness(0.03f);
				// Phase contrast is switched on, its exposure set to 0.06 s, then switched off, so
				// its own settings hold 0.06 when the user logs off.
				Answer(() => { Click(p, "checkBoxPC"); p.SetBrightness(0.06f); Click(p, "checkBoxPC"); });
				// Logoff stores the settings. Everything is then overwritten, so only values read
				// back at login can pass the asserts.
				p.UserLogoff();
				p.SetBrightness(0.5f);
				p.fluoLampOn = true; p.fluoLampIntensity = 1; p.fluoTimedExposure = false;
				p.brightBrightness = 0; p.brightLampIntensity = 1; p.brightCameraGain = 0;
				api.SetVideoProperties(new camVCDprops());
				p.UserLogin();
				Assert.Equal(new object[] { false, 33, true, 0.03f, 44, 222 },
					new object[] { p.fluoLampOn, p.fluoLampIntensity, p.fluoTimedExposure, p.brightBrightness, p.brightLampIntensity, p.brightCameraGain });
				// Login also applies the brightfield lamp, gain and exposure to the hardware, not
				// only to the panel's fields.
				Assert.Equal(new object[] { 44, 222, 0.03f }, new object[] { api.hardware.LampPower, api.hardware.Gain, api.hardware.Exposure });
				Assert.Equal("0.030s", Text(p, "labelBrightnessValue"));
				var cam = new camVCDprops();
				api.GetVideoProperties(ref cam);
				Assert.Equal(77, cam.Hue);
				Assert.Equal(0.06f, F<XTIlluminationModeSettings>(p, "PhaseContrastSettings").Brightness);

				string file = api.files.GetFilename(BinaryFile.Observetools, false);
				var one = new MemoryStream();
				new BinaryFormatter().Serialize(one, true);
				// The settings file is cut to the byte length of one serialized bool, so only its
				// first record survives.
				using (var fs = new FileStream(file, FileMode.Open)) fs.SetLength(one.Length);
				p.fluoLampOn = true; p.fluoLampIntensity = 5;
				p.UserLogin();
				// fluoLampOn comes back false from that record, while fluoLampIntensity keeps the
				// 5 set just before. A short file therefore leaves the later fields as they are in
				// memory.
				Assert.False(p.fluoLampOn);
				Assert.Equal(5, p.fluoLampIntensity);
			});
		}
	}
}
