// Stand-in for the main program's instrument calls on P3api (objective change, exposure, gain,
// camera properties, autofocus, stage, laser cut and capture). The device itself is HardwareMgr.
using System;
using System.Collections;
using System.Drawing;
using System.Threading;
using CommonTypesParms;

namespace P3API
{
	public partial class P3api
	{
		public containerPosition StagePosition = containerPosition.Work;
		public containerPosition GetCurrentStagePosition() { return StagePosition; }
		/// <summary>Objective changes are refused while the stage is at the present or load position.</summary>
		public bool ChangeLensOKAtPoint(int lens) { return StagePosition != containerPosition.Present && StagePosition != containerPosition.Load; }

		/// <summary>Turns the turret; onDone runs afterwards on the caller's (UI) thread.</summary>
		public bool ChangeLens(int lens, ref string lensName, instrumentDelegate onDone)
		{
			if (!hardware.MoveTurret(lens, ref lensName)) return false;
			SynchronizationContext ui = SynchronizationContext.Current;
			if (onDone != null)
			{
				if (ui != null) ui.Post(delegate { onDone(hardwareState.Ready); }, null);
				else onDone(hardwareState.Ready);
			}
			return true;
		}

		/// <summary>A camera with a linear brightness scale 0-64 instead of an exposure time in seconds.</summary>
		public bool LinearBrightness;
		/// <summary>Exposure range in seconds, stepped logarithmically by delta steps, or the linear scale.</summary>
		public void GetBrightnessRange(ref float min, ref float max, ref float increment, ref bool linearIncrements, ref float delta)
		{
			min = LinearBrightness ? 0 : 0.0001f; max = LinearBrightness ? 64 : 2.0f; increment = 0.001f;
			linearIncrements = LinearBrightness;
			delta = 5;
		}
		public void SetBrightness(float exposure) { hardware.SetCurrentBrightness(exposure); }
		public void GetGainRange(ref int start, ref int min, ref int max, ref int gain)
		{
			start = 0; min = 0; max = 1000; gain = hardware.Gain;
		}
		public void SetGain(int gain) { hardware.Gain = gain; }

		private camVCDprops camProps = new camVCDprops { Brightness = 50, Hue = 0, Saturation = 50, WhitebalBlue = 60, WhitebalRed = 60, Gain = 0, Exposure = 0.02f };
		public void GetVideoProperties(ref camVCDprops props) { props = camProps; props.Gain = hardware.Gain; props.Exposure = hardware.Exposure; }
		public void SetVideoProperties(camVCDprops props) { camProps = props; hardware.Gain = props.Gain; }

		public void MoveLampDiffuser(int position, bool wait) { hardware.Diffuser = position; }
		public void MoveLampDiffuser(int position, ref int previous, bool wait) { previous = hardware.Diffuser; hardware.Diffuser = position; }
		public bool DicEnabled;
		public void SetDicEnabled(bool on) { DicEnabled = on; }
		public bool CheckFluorInitialized(ref string msg) { msg = ""; return true; }

		/// <summary>Focuses on the slide surface under the objective.</summary>
		public void Autofocus()
		{
			hardware.FocusZ = hardware.BestFocusAt(hardware.StageX, hardware.StageY);
		}
		public void AutofocusFine(float startZ, ref float newZ, ref float zPos)
		{
			Autofocus();
			newZ = zPos = hardware.FocusZ;
		}

		public void GetVideoDimensions(ref int x, ref int y, ref int width, ref int height)
		{
			x = 0; y = 0; width = CameraWidth; height = CameraHeight;
		}
		/// <summary>The digital zoom the panel last reported with conScaleObjective.</summary>
		public float ZoomFactor = 1;
		public void GetZoomFactor(ref float width, ref float height, ref float x, ref float y, ref float dt)
		{
			width = ZoomFactor; height = ZoomFactor; x = 0; y = 0; dt = 0;
		}
		public const int CameraWidth = 640, CameraHeight = 480;

		private bool escapePressed;
		/// <summary>The main window's Escape: an operation in progress is to stop.</summary>
		public void PressEscape() { escapePressed = true; }
		public bool DidUserAbortOperation() { return escapePressed; }
		public void ClearEscapeKey() { escapePressed = false; }

		public bool MoveToSlidePosition(int slideID, float x, float y)
		{
			RectangleF r = container.SlideRect(slideID);
			hardware.StageX = r.X + x; hardware.StageY = r.Y + y;
			return true;
		}
		public void MoveStage(stageMoveType t, float x, float y, bool wait, bool b2)
		{
			hardware.StageX = x; hardware.StageY = y;
		}
	}
}
