/*
 * Holds three separate groups of settings (illumination, camera and fluorescence) as private
 * fields with read-only properties. Each group is written all at once by its Set method, which
 * then raises that group's Saved flag. Until that call, the getters return the field defaults
 * below, so callers can use the flags to tell stored values from defaults. Only the diffuser
 * position can also be changed alone, through its own setter.
 */
using System;

namespace ObserveTools
{
  /// <summary>
  /// Every field, the Saved flags included, takes part in runtime serialization, so renaming or
  /// retyping a field can change the stored form.
  /// </summary>
  [Serializable]
	public class XTIlluminationModeSettings
	{
		/// <summary>
		/// Each flag starts false and is set true only by its matching Set method; nothing in this
		/// class clears it again.
		/// </summary>
		public bool SavedIlluValues =false;
    public bool SavedCamValues=false;
    public bool SavedFluoValues=false;

    private float _Brightness = (float)0.0;
    private float _tempBrightness =(float)0.0;
    private int _Objective =0;
    private int _LampOn = 1;
    private int _LampIntensity = 10;
    private int _DiffuserPosition = 2;
    
    //And cam Values
    private int _CameraGain = 300;
    private int _Hue = 180;
    private int _Saturation = 127;
    private int _WhiteBalBlue = 65;
    private int _WhiteBalRed = 53;

    private bool _TimedExposure = false;
    private float _ExposureTime = 0.0f;
    private bool _FluoShutterOpen = false;
    private int _FluoIntensity =0;

    //Fluo setting
    private int _SnapCameraGain=0;
    private float _SnapBrightness=(float)0.0;

    
		public XTIlluminationModeSettings()
		{
		}
    public void SetIlluValues(float bright, float tmpBright, int obj, int lampOn, int lampIns, int diffPos)
    {
      _Brightness = bright;
      _tempBrightness = tmpBright;
      _Objective = obj;
      _LampOn = lampOn;
      _LampIntensity = lampIns;
      _DiffuserPosition = diffPos;
      // The flag is raised only after all six values are assigned, so a true flag means the whole
      // group came from one call.
      SavedIlluValues = true;
		}

    public void SetCamValues(int camGain, int camHue, int camSat, int wbBlue, int wbRed)
    {
      _CameraGain = camGain;
      _Hue =camHue;
      _Saturation = camSat;
      _WhiteBalBlue = wbBlue;
      _WhiteBalRed =wbRed;
      SavedCamValues=true;
    }
    /// <summary>
    /// The Ins argument is stored as FluoIntensity, and snapGain and snapBright as the snap values.
    /// </summary>
    public void SetFluoValues(bool timed, float expTime, bool shOpen, int Ins, int snapGain, float snapBright)
    {
     _TimedExposure=timed;
     _ExposureTime=expTime;
     _FluoShutterOpen=shOpen;
     _FluoIntensity=Ins;
     _SnapCameraGain=snapGain;
     _SnapBrightness=snapBright;
     SavedFluoValues = true;

    }
    public float Brightness
    {
      get { return _Brightness;}
    }
    public float tempBrightness
    {
      get { return _tempBrightness;}
    }
    public int Objective
    {
      get { return _Objective;}
    }
    public int LampOn
    {
      get { return _LampOn;}
    }
    public int LampIntensity
    {
      get { return _LampIntensity;}
    }
    /// <summary>
    /// Setting this changes only the position and leaves SavedIlluValues as it was.
    /// </summary>
    public int SavedDiffuserPosition
    {
      get{return _DiffuserPosition;}
      set{_DiffuserPosition=value;}
    }

    public int CameraGain
    {
      get { return  _CameraGain;}
    }
    public int Hue
    {
      get { return  _Hue;}
    }
    public int Saturation
    {
      get { return  _Saturation;}
    }
    public int WhiteBalBlue
    {
      get { return  _WhiteBalBlue;}
    }
    public int WhiteBalRed
    {
      get { return  _WhiteBalRed;}
    }
    public bool TimedExposure
    {
      get { return  _TimedExposure;}
    }
    public float ExposureTime
    {
      get { return  _ExposureTime;}
    }
    public bool FluoShutterOpen
    {
      get { return  _FluoShutterOpen;}
    }
    public int FluoIntensity
    {
      get { return  _FluoIntensity;}
    }
    public int SnapCameraGain
    {
      get { return  _SnapCameraGain;}
    }
    public float SnapBrightness
    {
      get { return  _SnapBrightness;}
    }
	}
}
