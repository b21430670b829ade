// Stand-in for the instrument (api.hardware): turret and objectives, focus drive, lamp,
// diffuser, condensers, filter cubes, shutter, camera exposure and gain, stage. It is a device,
// so this replacement only keeps the state each call sets and answers from it.
using System;
using System.Threading;
using System.Windows.Forms;
using CommonTypesParms;
using FileManager;

namespace P3API
{
	public class HardwareMgr
	{
		private readonly P3api api;
		/// <summary>Objective names in turret slots 1..6 and the objective index (0=2x..6=100x) in each.</summary>
		public string[] TurretNames = { "Plan 2X", "Plan 4X", "Plan 10X", "Plan 20X", "Plan 40X", "" };
		public int[] TurretObjective = { 0, 1, 2, 3, 4, -1 };
		public static readonly float[] Magnifications = { 2, 4, 10, 20, 40, 60, 100 };
		/// <summary>Depth of field per objective index, microns.</summary>
		public static readonly float[] DepthOfField = { 50, 25, 8, 4, 1.5f, 1, 0.5f };
		public int TurretSlot = 1;
		public hardwareState[] LensState = new hardwareState[7];
		public bool LensMagnifier { get; set; }
		public float BrightnessMultiplier { get; private set; }

		public float FocusZ = 5000, FocusMin = 0, FocusMax = 10000;
		public float ZDisplayOffset { get { return 0; } }
		public bool FocusInUse, TrackballOn = true, ExeAutofocus = true;

		public float Exposure = 0.02f;
		public int Gain;
		public int LampOn = 1, LampPower = 50, Diffuser = 0;
		public bool FluorOn, ShutterOpen;
		public int FluorIntensity = 1;
		public FluorescenceType FluoFilter = FluorescenceType.Unknown;
		/// <summary>Filter turret: the cube type in each slot.</summary>
		public int[] FluoTurret = { (int)FluorescenceType.Red, (int)FluorescenceType.Green, (int)FluorescenceType.Blue, (int)FluorescenceType.UV, (int)FluorescenceType.Analyzer };
		public CondenserType Condenser = CondenserType.Brightfield;
		public bool PhaseContrastInstalled = true, DICInstalled = true;
		public bool VideoRunning = true, HeartBeat = true;

		public float StageX = 20000, StageY = 10000;
		public bool StageCapInView;

		public HardwareMgr(P3api api) { this.api = api; BrightnessMultiplier = 1; }

		public int CurrentObjective { get { return TurretObjective[TurretSlot - 1]; } }

		public void GetAvailableLenses(ref string[] names, ref string objType)
		{
			for (int i = 0; i < TurretNames.Length && i < names.Length; i++) names[i] = TurretNames[i];
			objType = "Turret";
		}
		public bool GetCurrentLens(ref int turretPos, ref string lensName)
		{
			turretPos = TurretSlot;
			lensName = TurretNames[TurretSlot - 1];
			return true;
		}
		/// <summary>The objective index (0=2x..6=100x) in a turret slot.</summary>
		public bool GetObjective(int turretPos, ref int objective)
		{
			if (turretPos < 1 || turretPos > 6 || TurretObjective[turretPos - 1] < 0) return false;
			objective = TurretObjective[turretPos - 1];
			return true;
		}
		public float GetCurrentObjMagnification()
		{
			return Magnifications[CurrentObjective] * (LensMagnifier ? 1.5f : 1f);
		}
		/// <summary>Turns the turret to the objective; false when it is not installed.</summary>
		public bool MoveTurret(int objective, ref string lensName)
		{
			int slot = Array.IndexOf(TurretObjective, objective);
			if (slot < 0) { lensName = ""; return false; }
			float oldMag = Magnifications[CurrentObjective];
			TurretSlot = slot + 1;
			lensName = TurretNames[slot];
			// Image brightness goes with (NA/M)^2 and NA grows about as the root of M, so the
			// exposure scales with the magnification.
			BrightnessMultiplier = Magnifications[objective] / oldMag;
			return true;
		}
		public void SetLensPositionState(int lens, hardwareState state) { if (lens >= 0 && lens < 7) LensState[lens] = state; }
		public void HaltInstrument(hardwareType which) { }
		public bool ThreadRunning() { return false; }

		public bool GetFocusRanges(ref float minZ, ref float maxZ) { minZ = FocusMin; maxZ = FocusMax; return true; }
		public void GetCurrentFocusPosition(ref float z) { z = FocusZ; }
		private float Clamp(float z) { return Math.Max(FocusMin, Math.Min(FocusMax, z)); }
		/// <summary>Steps focus by a number of depths of field of the current objective.</summary>
		public bool MoveFocusDoF(instrumentDelegate onDone, float steps, ref float z, bool wait)
		{
			FocusZ = Clamp(FocusZ + steps * DepthOfField[CurrentObjective]);
			z = FocusZ;
			if (onDone != null) onDone(hardwareState.Ready);
			return true;
		}
		/// <summary>One step of a continuous move towards targetZ.</summary>
		public void MoveFocusEx(float targetZ, float step)
		{
			float d = targetZ - FocusZ;
			FocusZ = Clamp(Math.Abs(d) <= step ? targetZ : FocusZ + Math.Sign(d) * step);
		}
		public void SetFocusEx(float z, bool wait, bool b) { FocusZ = Clamp(z); }
		public void SetFocusInUse(bool inUse) { FocusInUse = inUse; }
		public bool GetExeAutofocus() { return ExeAutofocus; }
		/// <summary>The slide surface: the z where the image is sharp at a stage point.</summary>
		public float BestFocusAt(float x, float y) { return Clamp(4800 + 0.004f * x - 0.003f * y); }

		public bool SetTrackball(bool on, ref bool previous) { previous = TrackballOn; TrackballOn = on; return true; }
		public void SetTrackball(bool on, actionDelegate done) { TrackballOn = on; }

		public void SetCurrentBrightness(float v) { Exposure = v; }
		public float GetNewBrightness() { return Exposure * (LensMagnifier ? 2.25f : 1 / 2.25f); }
		public void GetBrightnessMultiplier(brightnessID from, brightnessID to, ref float multiplier)
		{
			multiplier = Magnifications[(int)to] / Magnifications[(int)from];
		}

		public void SetLampOn(int on) { LampOn = on; }
		public void SetLampPower(int power) { LampPower = power; }
		public void GetLampPwrOnDiff(ref int lampPower, ref int lampOn, ref int diffPos) { lampPower = LampPower; lampOn = LampOn; diffPos = Diffuser; }
		public bool GetDiffPosition(ref int pos) { pos = Diffuser; return true; }
		public void MoveLampDiffuserEx(diffPosition pos) { Diffuser = (int)pos; }

		public void FluorSetting(bool on, bool wait) { FluorOn = on; }
		public void FluorSetIntensity(int level) { FluorIntensity = level; }
		public bool FluorShutterOpen(bool open, ref string status) { ShutterOpen = open; status = open ? "Open" : "Closed"; return true; }
		public void FluorGetSnapshotPosition() { }
		public bool GetFluoTurretSetup(ref int[] config) { config = (int[])FluoTurret.Clone(); return true; }
		/// <summary>Unknown turns to the open position, which every turret has.</summary>
		public bool SelectFluoFilter(FluorescenceType t)
		{
			if (t != FluorescenceType.Unknown && Array.IndexOf(FluoTurret, (int)t) < 0) return false;
			FluoFilter = t;
			return true;
		}
		public bool SelectCondenser(CondenserType t)
		{
			if ((t == CondenserType.PhaseContrast && !PhaseContrastInstalled) || (t == CondenserType.DIC && !DICInstalled)) return false;
			Condenser = t;
			return true;
		}
		public void GetPhDICSetup(ref bool ph, ref bool dic) { ph = PhaseContrastInstalled; dic = DICInstalled; }

		public void StopCCUHeartBeat() { HeartBeat = false; }
		public void RestartCCUHeartBeat() { HeartBeat = true; }
		public bool GetStageCapInView() { return StageCapInView; }
		/// <summary>Moves the stage and reports completion.</summary>
		public bool MoveStage(stageMoveType type, float x, float y, instrumentDelegate onDone, ref string err, bool b1, bool b2)
		{
			StageX = x; StageY = y;
			if (onDone != null) onDone(hardwareState.Ready);
			return true;
		}
	}
}
