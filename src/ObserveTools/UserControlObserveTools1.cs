/*
 * Builds the Inspect panel of a microscope front end: an objective and zoom slider, focus and
 * brightness buttons, snapshot, tiled-image and movie toggles, and switches for brightfield,
 * fluorescence, phase contrast and DIC. The api object, fetched from the parent form in the Load
 * handler, is the route to hardware, video, files and parent-form notifications, so the methods
 * that touch hardware need Load to have run first. Lamp, gain, brightness and camera values live
 * in fields that are read from a binary settings file at Load and login and written back at logoff
 * and Dispose, with one XTIlluminationModeSettings object per illumination mode. Focus and
 * brightness change on mouse down and then repeat from timers while the button is held, and an
 * objective move finishes in the ChangeLensDone callback handed to api.ChangeLens.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.Reflection;
using System.Threading;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using CommonTypesParms;
using FileManager;
using P3Controls;
using P3API;
using XTAutoScan;
namespace ObserveTools
{
	/// <summary>
	/// Summary description for UserControlObserveTools1.
	/// </summary>
	public class UserControlObserveTools1 : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.GroupBox groupBox1;		
		/// <summary>
		/// True while the InspectOptions dialog opened by DisplayOptions is showing; while set,
		/// DisplayOptions will not open a second dialog and SetBrightness writes to the temp fields
		/// instead of the live brightness fields.
		/// </summary>
		private bool _OptionsOpened = false; //boolean optionsOpened variable
		/// <summary>
		/// Options page in use; SetBrightness and the OptionsTab setter read it to decide whether a
		/// brightness change belongs to the fluorescence or the illumination temp value.
		/// </summary>
		private inspectOptionPages _OptionsTab = inspectOptionPages.tabNone; //variable optionsTab for inspect options
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Panel panel1;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Form parentForm;
		private System.Windows.Forms.Button buttonSnapshot;
		private System.Windows.Forms.CheckBox checkBoxMosaic;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.Label labelZoom;
		private System.Windows.Forms.Button buttonFocusTop;
		private System.Windows.Forms.Button buttonFocusMiddle;
		private System.Windows.Forms.Button buttonFocusBottom;
		private System.Windows.Forms.Button buttonBrightBottom;
		private System.Windows.Forms.Button buttonBrightMiddle;
		private System.Windows.Forms.Button buttonBrightTop;
		private System.Windows.Forms.Label labelFocusValue;
		private System.Windows.Forms.Label labelBrightnessValue;
		/// <summary>
		/// Neither brightness nor focus timer sets an Interval, so the Windows Forms default of 100
		/// ms applies, and the thresholds in timerFocus_Tick count in those ticks.
		/// </summary>
		private System.Windows.Forms.Timer timerFocus;
		private System.Windows.Forms.Timer timerBrightness;
		public bool autoFocusOn = false;
		public bool autoBrightnessOn = false;
		/// <summary>
		/// Target level handed to api.AutoBrightness; read from the settings file, replaced by the
		/// instrument default when it reads back as zero, and recomputed by
		/// SaveAutoBrightnessIndex.
		/// </summary>
		private float tgtBrightnessIndex = 0;

		public bool fluorOn = false;
		public bool brightLampOn = true;//from settings file; 
		/// <summary>
		/// Brightfield lamp power, camera gain and brightness, reapplied by SetBrightfieldOn,
		/// UserLogin and GetBrightness; SetBrightness labels brightness values in seconds or
		/// milliseconds.
		/// </summary>
		public int brightLampIntensity = 50;
		public int brightCameraGain = 0;
		public float brightBrightness = 0;
		/// <summary>
		/// Working copies edited while the options dialog is open; CloseOptionsProc(true) copies
		/// them into brightBrightness and fluoBrightness, and CloseOptionsProc(false) leaves the
		/// live values unchanged.
		/// </summary>
		public float tempbrightBrightness = 0;
		public bool fluoLampOn = true;//from settings file; 
		public int fluoLampIntensity = 10;
		public int fluoCameraGain = 0;
		/// <summary>
		/// Gain used only while TakeFluorSnapshot acquires; the live fluorescence view runs at
		/// fluoCameraGain, and both are raised to the minimum gain from GetGainRange in
		/// SetFluorescenceOn.
		/// </summary>
		public int fluoSnapCameraGain = 0;
		/// <summary>
		/// When set together with fluorOn, the live view keeps the fluorescence shutter closed and
		/// the snapshot button takes a timed exposure through TakeFluorSnapshot instead of a plain
		/// video frame.
		/// </summary>
		public bool fluoTimedExposure = false;
		public float fluoExposureTime = 0;
		public bool fluoShutterOpen = false;
		public int fluoIntensity = 0; //filter slider; 1=dim;2=medium;3=bright
		public float fluoBrightness = 0;
		/// <summary>
		/// Exposure used for timed fluorescence snapshots; when it is zero or below,
		/// TakeFluorSnapshot derives one from fluoBrightness and the two gains.
		/// </summary>
		public float fluoSnapBrightness = 0;
		public float tempfluoBrightness = 0;
		/// <summary>
		/// Set only by GetParentsApiInterface during Load; until then every member that calls into
		/// it will fail.
		/// </summary>
		P3api api = null;

		//absolute position variables
		private int currentLens = 0;
		private System.Windows.Forms.Cursor thisControlsCursor = System.Windows.Forms.Cursors.Default;
		/// <summary>
		/// Focus travel limits filled by GetFocusRanges; held focus buttons drive toward focusMinz
		/// (up) or focusMaxz (down).
		/// </summary>
		private float focusMinz = 0;
		private float focusMaxz = 100;
		/// <summary>
		/// Focus step last requested; the mouse-up handlers halt the focus drive only when this has
		/// grown past the single depth-of-field step of the current lens.
		/// </summary>
		private float focusDelta = 10;
		/// <summary>
		/// Brightness step per tick, in brightness units when linearIncrements is true and in
		/// logarithmic steps otherwise; GetBrightnessRange can overwrite it.
		/// </summary>
		private float brightnessDelta = 5;
		private float brightnessMin = 0;
		private float brightnessMax = 64;
		/// <summary>
		/// 1-based magnification-slider slot of the last accepted objective, compared against
		/// slider moves while the stage is at the Present position.
		/// </summary>
		private int lastObjectiveValue = 1;
		/// <summary>
		/// Display zoom as a factor (slider percent divided by 100); it multiplies the objective
		/// magnification shown in labelZoom and is sent to the parent by DoObjectiveScaling.
		/// </summary>
		private float magnificationFactor = 1;
		/// <summary>
		/// Per-objective coefficients from the stage specification, stored with the 100x value at
		/// index 0 and the 2x value at index 6; indices 7 to 9 stay 1.
		/// </summary>
		private float[] pixelmicron = new float[10];
		private float currentFocusValue = 0;
		private float currentBrightnessValue = 0;
		/// <summary>
		/// Log-scale step count used by the non-linear brightness paths; BrightnessStepsToAbs turns
		/// it back into a brightness value.
		/// </summary>
		private int currentBrightnessSteps = 0;
		/// <summary>
		/// Direction flag shared by the focus and brightness buttons; mouse down on a top button
		/// sets it, on a bottom button clears it, and the timer ticks read it.
		/// </summary>
		private bool buttonTop = false;
		/// <summary>
		/// Single focus step per objective, indexed by currentLens, so 2x uses 100 and 10x (index
		/// 2) uses 4; held buttons scale it by 3 and then 12.
		/// </summary>
		private float[] depthOfField = new float[8] { 100, 30, 4, 2, 1, 0.7F, 0.5F, 0.2F };
		/// <summary>
		/// Counts timerFocus ticks since the button went down, so elapsed time is Interval times
		/// this value.
		/// </summary>
		private int focusTicker = 0;
		private Snapshotform1 staticImage = null;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private P3Controls.MagSlider magSlider1;
		private System.Windows.Forms.PictureBox pictureBoxFluorOn;
		private System.Windows.Forms.PictureBox pictureBoxMovieOn;
		private System.Windows.Forms.PictureBox pictureBoxNormal;
		private System.Windows.Forms.PictureBox pictureBoxSelected;
		private System.Windows.Forms.Timer timerAutofocusTimer;
		private bool savTrackballOn = false;
		/// <summary>
		/// Camera properties kept between sessions: filled from the file or the video source,
		/// written at logoff and Dispose, and reapplied by SetVideoProperties.
		/// </summary>
		private camVCDprops savCamProps;
		private System.Windows.Forms.Timer timerTurret;
		/// <summary>
		/// Labels of the available objectives, packed to the front so slider slot n (1-based) shows
		/// objstrings[n-1]; empty strings mark unused slots.
		/// </summary>
		private String[] objstrings = new String[7];
		/// <summary>
		/// Numeric magnification per packed slot, parsed from objstrings in Load to build the
		/// slider's zoom steps.
		/// </summary>
		private int[] objMagnifications = new int[7];
		/// <summary>
		/// Set in Load when the hardware reports the matching objective; ProcessObjectiveSliderMove
		/// only moves the turret to objectives whose flag is set.
		/// </summary>
		private bool Button100X = false;
		private bool Button60X = false;
		private bool Button40X = false;
		private bool Button20X = false;
		private bool Button10X = false;
		private bool Button4X = false;
		private bool Button2X = false;
		/// <summary>
		/// Icons swapped onto the fluorescence and movie buttons; Load takes them from the resource
		/// manager, and Dispose releases them.
		/// </summary>
		private System.Drawing.Image fluorONImage = null;
		private System.Drawing.Image fluorOFFImage = null;
		private System.Drawing.Image movieONImage = null;
		private System.Drawing.Image movieOFFImage = null;
		private System.Windows.Forms.Button button1;
		/// <summary>
		/// Chooses how brightness buttons step: a fixed amount per tick when true, a fixed number
		/// of logarithmic steps when false.
		/// </summary>
		private bool linearIncrements = true;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.CheckBox checkBoxFluorOn;
		private System.Windows.Forms.CheckBox checkBoxMovie;
		private System.Windows.Forms.CheckBox checkBox15Xmag;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.RadioButton radioButtonFluoRed;
		private System.Windows.Forms.RadioButton radioButtonFluoGreen;
		private System.Windows.Forms.RadioButton radioButtonFluoBlue;
		private System.Windows.Forms.CheckBox checkBoxDIC;
		private System.Windows.Forms.CheckBox checkBoxPC;
		/// <summary>
		/// Back colour of a pressed mode button; UNSELECTEDCOLOR matches the designer's colour for
		/// the unpressed buttons and filters.
		/// </summary>
		private System.Drawing.Color SELECTEDCOLOR = System.Drawing.Color.FromArgb(95,105,104);
		private System.Drawing.Color UNSELECTEDCOLOR = System.Drawing.Color.FromArgb(181,190,193);
		/// <summary>
		/// Indexed by FluorescenceType; a value above zero is the 1-based fluorescence turret
		/// position holding that cube, and zero means the cube is absent and its button stays
		/// disabled.
		/// </summary>
		private int[] FluoAvailableCubes = new int[7];
		private System.Windows.Forms.RadioButton radioButtonFluoUV;
		private System.Windows.Forms.RadioButton radioButtonFluoTriplePass;
		private System.Windows.Forms.RadioButton radioButtonFluoOPT;
		private System.Windows.Forms.GroupBox groupBoxFluoFilters;
		/// <summary>
		/// Saved lamp, diffuser, brightness and camera values for each illumination mode, filled by
		/// SaveIlluminationSettings, applied by RestoreIlluminationSettings and written whole to
		/// the settings file.
		/// </summary>
		XTIlluminationModeSettings BrightfieldSettings = new XTIlluminationModeSettings();
		XTIlluminationModeSettings DICSettings = new XTIlluminationModeSettings();
		XTIlluminationModeSettings PhaseContrastSettings = new XTIlluminationModeSettings();
		XTIlluminationModeSettings FluorescenceSettings = new XTIlluminationModeSettings();
		/// <summary>
		/// Passed as the savCamera and savFluo arguments of every save and restore call in this
		/// control; camera values are saved and restored only when SaveCamera is true.
		/// </summary>
		private bool SaveCamera = false;
		private bool SaveFluo = false;
		/// <summary>
		/// Whether the instrument can drive the phase and DIC hardware, read in Load; when false
		/// the handlers show manual instructions instead.
		/// </summary>
		private bool PhEnabled = false;
		private bool DICEnabled = false;
        /// <summary>
        /// Hidden button whose Checked state marks brightfield mode; its CheckedChanged handler
        /// saves or restores brightfield settings as the other modes turn it off and on.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBoxBrightfield;
		/// <summary>
		/// Set through EnableMosaic; while true, snapshot, autofocus, autobrightness and movie
		/// start are refused and the mosaic button cannot be unchecked.
		/// </summary>
		private bool tiledImageInProgress = false;
        /// <summary>
        /// Which group the mouse wheel drives, set on mouse enter: 1 for the focus buttons, 2 for
        /// the brightness buttons, 0 for neither.
        /// </summary>
        private int mwControl = 0;
        /// <summary>
        /// Wheel events arriving sooner than this many time units after the previous one move five
        /// times as far in panel1_ProcMouseWheelEvent.
        /// </summary>
        private double mwspeedtime = 0.0;

		/// <summary>
		/// Keeps the hosting form as owner for snapshot and AutoScan windows; api is not fetched
		/// here but in the Load handler, once ParentForm is available.
		/// </summary>
		public UserControlObserveTools1(System.Windows.Forms.Form parentP)
		{
			parentForm = parentP;
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Settings are written before components are disposed, while api is still usable,
				// so the last lamp, gain and camera values persist for the next session.
				SerializeObserveSettings();

				if (components != null) 
				{
					components.Dispose();
				}

				// These images were loaded from resources in the Load handler and are owned by
				// this control, so they are released here rather than with the designer
				// components.
				if (fluorONImage != null)
				{
					fluorONImage.Dispose();
				}
				if (fluorOFFImage != null)
				{
					fluorOFFImage.Dispose();
				}
				if (movieOFFImage != null)
				{
					movieOFFImage.Dispose();
				}
				if (movieONImage != null)
				{
					movieONImage.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(UserControlObserveTools1));
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.checkBoxBrightfield = new System.Windows.Forms.CheckBox();
			this.checkBoxPC = new System.Windows.Forms.CheckBox();
			this.checkBoxDIC = new System.Windows.Forms.CheckBox();
			this.checkBox15Xmag = new System.Windows.Forms.CheckBox();
			this.button1 = new System.Windows.Forms.Button();
			this.magSlider1 = new P3Controls.MagSlider();
			this.labelBrightnessValue = new System.Windows.Forms.Label();
			this.labelFocusValue = new System.Windows.Forms.Label();
			this.buttonBrightBottom = new System.Windows.Forms.Button();
			this.buttonBrightMiddle = new System.Windows.Forms.Button();
			this.buttonBrightTop = new System.Windows.Forms.Button();
			this.buttonFocusBottom = new System.Windows.Forms.Button();
			this.buttonFocusMiddle = new System.Windows.Forms.Button();
			this.buttonFocusTop = new System.Windows.Forms.Button();
			this.labelZoom = new System.Windows.Forms.Label();
			this.buttonSnapshot = new System.Windows.Forms.Button();
			this.checkBoxMosaic = new System.Windows.Forms.CheckBox();
			this.checkBoxMovie = new System.Windows.Forms.CheckBox();
			this.checkBoxFluorOn = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.radioButtonFluoRed = new System.Windows.Forms.RadioButton();
			this.radioButtonFluoGreen = new System.Windows.Forms.RadioButton();
			this.radioButtonFluoBlue = new System.Windows.Forms.RadioButton();
			this.radioButtonFluoUV = new System.Windows.Forms.RadioButton();
			this.radioButtonFluoTriplePass = new System.Windows.Forms.RadioButton();
			this.radioButtonFluoOPT = new System.Windows.Forms.RadioButton();
			this.panel1 = new System.Windows.Forms.Panel();
			this.groupBoxFluoFilters = new System.Windows.Forms.GroupBox();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.timerFocus = new System.Windows.Forms.Timer(this.components);
			this.timerBrightness = new System.Windows.Forms.Timer(this.components);
			this.timerAutofocusTimer = new System.Windows.Forms.Timer(this.components);
			this.timerTurret = new System.Windows.Forms.Timer(this.components);
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.pictureBoxFluorOn = new System.Windows.Forms.PictureBox();
			this.pictureBoxMovieOn = new System.Windows.Forms.PictureBox();
			this.pictureBoxNormal = new System.Windows.Forms.PictureBox();
			this.pictureBoxSelected = new System.Windows.Forms.PictureBox();
			this.groupBox1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.groupBoxFluoFilters.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.checkBoxBrightfield);
			this.groupBox1.Controls.Add(this.checkBoxPC);
			this.groupBox1.Controls.Add(this.checkBoxDIC);
            this.groupBox1.Controls.Add(this.checkBox15Xmag);
			this.groupBox1.Controls.Add(this.button1);
			this.groupBox1.Controls.Add(this.magSlider1);
			this.groupBox1.Controls.Add(this.labelBrightnessValue);
			this.groupBox1.Controls.Add(this.labelFocusValue);
			this.groupBox1.Controls.Add(this.buttonBrightBottom);
			this.groupBox1.Controls.Add(this.buttonBrightMiddle);
			this.groupBox1.Controls.Add(this.buttonBrightTop);
			this.groupBox1.Controls.Add(this.buttonFocusBottom);
			this.groupBox1.Controls.Add(this.buttonFocusMiddle);
			this.groupBox1.Controls.Add(this.buttonFocusTop);
			this.groupBox1.Controls.Add(this.labelZoom);
			this.groupBox1.Controls.Add(this.buttonSnapshot);
			this.groupBox1.Controls.Add(this.checkBoxMosaic);
			this.groupBox1.Controls.Add(this.checkBoxMovie);
			this.groupBox1.Controls.Add(this.checkBoxFluorOn);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Controls.Add(this.label5);
			this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.groupBox1.Location = new System.Drawing.Point(8, 6);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(224, 280);
			this.groupBox1.TabIndex = 5;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Inspect";
			// 
			// checkBoxBrightfield
			// 
			this.checkBoxBrightfield.Appearance = System.Windows.Forms.Appearance.Button;
			this.checkBoxBrightfield.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(181)), ((System.Byte)(190)), ((System.Byte)(193)));
			this.checkBoxBrightfield.Checked = true;
			this.checkBoxBrightfield.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxBrightfield.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.checkBoxBrightfield.Location = new System.Drawing.Point(184, 244);
			this.checkBoxBrightfield.Name = "checkBoxBrightfield";
			this.checkBoxBrightfield.Size = new System.Drawing.Size(32, 32);
			this.checkBoxBrightfield.TabIndex = 111;
			this.checkBoxBrightfield.Text = "Bf(hidden)";
			this.checkBoxBrightfield.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.toolTip1.SetToolTip(this.checkBoxBrightfield, "Turn DIC On");
			this.checkBoxBrightfield.Visible = false;
			this.checkBoxBrightfield.CheckedChanged += new System.EventHandler(this.checkBoxBrightfield_CheckedChanged);
			// 
			// checkBoxPC
			// 
			this.checkBoxPC.Appearance = System.Windows.Forms.Appearance.Button;
			this.checkBoxPC.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(181)), ((System.Byte)(190)), ((System.Byte)(193)));
			this.checkBoxPC.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.checkBoxPC.Location = new System.Drawing.Point(184, 145);
			this.checkBoxPC.Name = "checkBoxPC";
			this.checkBoxPC.Size = new System.Drawing.Size(32, 32);
			this.checkBoxPC.TabIndex = 109;
			this.checkBoxPC.Text = "Ph  ";
			this.checkBoxPC.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.toolTip1.SetToolTip(this.checkBoxPC, "Turn phase contrast On");
			this.checkBoxPC.CheckedChanged += new System.EventHandler(this.checkBoxPC_CheckedChanged);
			// 
			// checkBoxDIC
			// 
			this.checkBoxDIC.Appearance = System.Windows.Forms.Appearance.Button;
			this.checkBoxDIC.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(181)), ((System.Byte)(190)), ((System.Byte)(193)));
			this.checkBoxDIC.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.checkBoxDIC.Location = new System.Drawing.Point(184, 178);
			this.checkBoxDIC.Name = "checkBoxDIC";
			this.checkBoxDIC.Size = new System.Drawing.Size(32, 32);
			this.checkBoxDIC.TabIndex = 108;
			this.checkBoxDIC.Text = "DIC";
			this.checkBoxDIC.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.toolTip1.SetToolTip(this.checkBoxDIC, "Turn DIC On");
			this.checkBoxDIC.CheckedChanged += new System.EventHandler(this.checkBoxDIC_CheckedChanged);
			// 
			// checkBox15Xmag
			// 
			this.checkBox15Xmag.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBox15Xmag.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.checkBox15Xmag.Location = new System.Drawing.Point(15, 17);
			this.checkBox15Xmag.Name = "checkBox15Xmag";
			this.checkBox15Xmag.Size = new System.Drawing.Size(18, 18);
			this.checkBox15Xmag.TabIndex = 105;
			this.checkBox15Xmag.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.toolTip1.SetToolTip(this.checkBox15Xmag, "1.5x Magnification. Remember to turn knob on instrument to match software control." +
				"");
			this.checkBox15Xmag.Click += new System.EventHandler(this.checkBox15Xmag_Click);
			// 
			// button1
			// 
			this.button1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("button1.BackgroundImage")));
			this.button1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.button1.Image = ((System.Drawing.Image)(resources.GetObject("button1.Image")));
			this.button1.Location = new System.Drawing.Point(200, 8);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(19, 19);
			this.button1.TabIndex = 96;
			this.toolTip1.SetToolTip(this.button1, "Open Inspect Options dialog");
			this.button1.Click += new System.EventHandler(this.button1_Click);
			this.button1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.button1_MouseMove);
			// 
			// magSlider1
			// 
			this.magSlider1.BackColor = System.Drawing.SystemColors.Control;
			this.magSlider1.BackgroundBitmap = ((System.Drawing.Image)(resources.GetObject("magSlider1.BackgroundBitmap")));
			this.magSlider1.BorderWidth = 0;
			this.magSlider1.ButtonBitmap = ((System.Drawing.Image)(resources.GetObject("magSlider1.ButtonBitmap")));
			this.magSlider1.ButtonColor = System.Drawing.Color.RosyBrown;
			this.magSlider1.ButtonCorner = 1;
			this.magSlider1.ButtonKeyhole = new System.Drawing.Size(96, 200);
			this.magSlider1.ButtonSize = new System.Drawing.Size(96, 30);
			this.magSlider1.ButtonTransparency = 1;
			this.magSlider1.HighlightColor = System.Drawing.Color.Red;
			this.magSlider1.InUse = false;
			this.magSlider1.LabelColor = System.Drawing.Color.Black;
			this.magSlider1.LabelFont = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.magSlider1.Location = new System.Drawing.Point(13, 35);
			this.magSlider1.Name = "magSlider1";
			this.magSlider1.Size = new System.Drawing.Size(80, 237);
			this.magSlider1.ChangeZoom += new P3Controls.MagSlider.ChangeZoomEventHandler(this.magSlider1_ChangeZoom);
			this.magSlider1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.magSlider1_MouseUp);
			this.magSlider1.ChangeLens += new P3Controls.MagSlider.ChangeLensEventHandler(this.magSlider1_ChangeLens);
			this.magSlider1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.magSlider1_MouseMove);
			// 
			// labelBrightnessValue
			// 
			this.labelBrightnessValue.BackColor = System.Drawing.SystemColors.Control;
			this.labelBrightnessValue.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelBrightnessValue.Location = new System.Drawing.Point(133, 192);
			this.labelBrightnessValue.Name = "labelBrightnessValue";
			this.labelBrightnessValue.Size = new System.Drawing.Size(48, 16);
			this.labelBrightnessValue.TabIndex = 59;
			// 
			// labelFocusValue
			// 
			this.labelFocusValue.BackColor = System.Drawing.SystemColors.Control;
			this.labelFocusValue.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelFocusValue.Location = new System.Drawing.Point(133, 80);
			this.labelFocusValue.Name = "labelFocusValue";
			this.labelFocusValue.Size = new System.Drawing.Size(40, 16);
			this.labelFocusValue.TabIndex = 58;
			// 
			// buttonBrightBottom
			// 
			this.buttonBrightBottom.BackColor = System.Drawing.Color.LightGray;
			this.buttonBrightBottom.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonBrightBottom.BackgroundImage")));
			this.buttonBrightBottom.Image = ((System.Drawing.Image)(resources.GetObject("buttonBrightBottom.Image")));
			this.buttonBrightBottom.Location = new System.Drawing.Point(107, 210);
			this.buttonBrightBottom.Name = "buttonBrightBottom";
			this.buttonBrightBottom.Size = new System.Drawing.Size(24, 24);
			this.buttonBrightBottom.TabIndex = 57;
			this.toolTip1.SetToolTip(this.buttonBrightBottom, "Decrease brightness");
			this.buttonBrightBottom.Click += new System.EventHandler(this.buttonBrightBottom_Click);
			this.buttonBrightBottom.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonBrightBottom_MouseUp);
			this.buttonBrightBottom.MouseEnter += new System.EventHandler(this.buttonBrightAll_MouseEnter);
			this.buttonBrightBottom.MouseMove += new System.Windows.Forms.MouseEventHandler(this.buttonBrightBottom_MouseMove);
			this.buttonBrightBottom.MouseDown += new System.Windows.Forms.MouseEventHandler(this.buttonBrightBottom_MouseDown);
			// 
			// buttonBrightMiddle
			// 
			this.buttonBrightMiddle.BackColor = System.Drawing.Color.LightGray;
			this.buttonBrightMiddle.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonBrightMiddle.BackgroundImage")));
			this.buttonBrightMiddle.Image = ((System.Drawing.Image)(resources.GetObject("buttonBrightMiddle.Image")));
			this.buttonBrightMiddle.Location = new System.Drawing.Point(107, 186);
			this.buttonBrightMiddle.Name = "buttonBrightMiddle";
			this.buttonBrightMiddle.Size = new System.Drawing.Size(24, 24);
			this.buttonBrightMiddle.TabIndex = 56;
			this.toolTip1.SetToolTip(this.buttonBrightMiddle, "AutoBrightness");
			this.buttonBrightMiddle.Click += new System.EventHandler(this.buttonBrightMiddle_Click);
			this.buttonBrightMiddle.MouseEnter += new System.EventHandler(this.buttonBrightAll_MouseEnter);
			this.buttonBrightMiddle.MouseMove += new System.Windows.Forms.MouseEventHandler(this.buttonBrightMiddle_MouseMove);
			// 
			// buttonBrightTop
			// 
			this.buttonBrightTop.BackColor = System.Drawing.Color.LightGray;
			this.buttonBrightTop.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonBrightTop.BackgroundImage")));
			this.buttonBrightTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonBrightTop.Image = ((System.Drawing.Image)(resources.GetObject("buttonBrightTop.Image")));
			this.buttonBrightTop.Location = new System.Drawing.Point(107, 162);
			this.buttonBrightTop.Name = "buttonBrightTop";
			this.buttonBrightTop.Size = new System.Drawing.Size(24, 24);
			this.buttonBrightTop.TabIndex = 55;
			this.toolTip1.SetToolTip(this.buttonBrightTop, "Increase brightness");
			this.buttonBrightTop.Click += new System.EventHandler(this.buttonBrightTop_Click);
			this.buttonBrightTop.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonBrightTop_MouseUp);
			this.buttonBrightTop.MouseEnter += new System.EventHandler(this.buttonBrightAll_MouseEnter);
			this.buttonBrightTop.MouseMove += new System.Windows.Forms.MouseEventHandler(this.buttonBrightTop_MouseMove);
			this.buttonBrightTop.MouseDown += new System.Windows.Forms.MouseEventHandler(this.buttonBrightTop_MouseDown);
			// 
			// buttonFocusBottom
			// 
			this.buttonFocusBottom.BackColor = System.Drawing.Color.LightGray;
			this.buttonFocusBottom.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonFocusBottom.BackgroundImage")));
			this.buttonFocusBottom.Image = ((System.Drawing.Image)(resources.GetObject("buttonFocusBottom.Image")));
			this.buttonFocusBottom.Location = new System.Drawing.Point(107, 98);
			this.buttonFocusBottom.Name = "buttonFocusBottom";
			this.buttonFocusBottom.Size = new System.Drawing.Size(24, 24);
			this.buttonFocusBottom.TabIndex = 54;
			this.toolTip1.SetToolTip(this.buttonFocusBottom, "Move focus down");
			this.buttonFocusBottom.Click += new System.EventHandler(this.buttonFocusBottom_Click);
			this.buttonFocusBottom.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonFocusBottom_MouseUp);
			this.buttonFocusBottom.MouseEnter += new System.EventHandler(this.buttonFocusAll_MouseEnter);
			this.buttonFocusBottom.MouseMove += new System.Windows.Forms.MouseEventHandler(this.buttonFocusBottom_MouseMove);
			this.buttonFocusBottom.MouseDown += new System.Windows.Forms.MouseEventHandler(this.buttonFocusBottom_MouseDown);
			// 
			// buttonFocusMiddle
			// 
			this.buttonFocusMiddle.BackColor = System.Drawing.Color.LightGray;
			this.buttonFocusMiddle.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonFocusMiddle.BackgroundImage")));
			this.buttonFocusMiddle.Image = ((System.Drawing.Image)(resources.GetObject("buttonFocusMiddle.Image")));
			this.buttonFocusMiddle.Location = new System.Drawing.Point(107, 74);
			this.buttonFocusMiddle.Name = "buttonFocusMiddle";
			this.buttonFocusMiddle.Size = new System.Drawing.Size(24, 24);
			this.buttonFocusMiddle.TabIndex = 53;
			this.toolTip1.SetToolTip(this.buttonFocusMiddle, "Autofocus");
			this.buttonFocusMiddle.Click += new System.EventHandler(this.buttonFocusMiddle_Click);
			this.buttonFocusMiddle.MouseEnter += new System.EventHandler(this.buttonFocusAll_MouseEnter);
			this.buttonFocusMiddle.MouseMove += new System.Windows.Forms.MouseEventHandler(this.buttonFocusMiddle_MouseMove);
			// 
			// buttonFocusTop
			// 
			this.buttonFocusTop.BackColor = System.Drawing.Color.LightGray;
			this.buttonFocusTop.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonFocusTop.BackgroundImage")));
			this.buttonFocusTop.Image = ((System.Drawing.Image)(resources.GetObject("buttonFocusTop.Image")));
			this.buttonFocusTop.Location = new System.Drawing.Point(107, 50);
			this.buttonFocusTop.Name = "buttonFocusTop";
			this.buttonFocusTop.Size = new System.Drawing.Size(24, 24);
			this.buttonFocusTop.TabIndex = 52;
			this.toolTip1.SetToolTip(this.buttonFocusTop, "Move focus up");
			this.buttonFocusTop.Click += new System.EventHandler(this.buttonFocusTop_Click);
			this.buttonFocusTop.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonFocusTop_MouseUp);
			this.buttonFocusTop.MouseEnter += new System.EventHandler(this.buttonFocusAll_MouseEnter);
			this.buttonFocusTop.MouseMove += new System.Windows.Forms.MouseEventHandler(this.buttonFocusTop_MouseMove);
			this.buttonFocusTop.MouseDown += new System.Windows.Forms.MouseEventHandler(this.buttonFocusTop_MouseDown);
			// 
			// labelZoom
			// 
			this.labelZoom.AutoSize = true;
			this.labelZoom.BackColor = System.Drawing.SystemColors.Control;
			this.labelZoom.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelZoom.Location = new System.Drawing.Point(179, 249);
			this.labelZoom.Name = "labelZoom";
			this.labelZoom.Size = new System.Drawing.Size(21, 18);
			this.labelZoom.TabIndex = 51;
			this.labelZoom.Text = "2X";
			// 
			// buttonSnapshot
			// 
			this.buttonSnapshot.BackColor = System.Drawing.Color.LightGray;
			this.buttonSnapshot.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonSnapshot.BackgroundImage")));
			this.buttonSnapshot.Image = ((System.Drawing.Image)(resources.GetObject("buttonSnapshot.Image")));
			this.buttonSnapshot.Location = new System.Drawing.Point(184, 42);
			this.buttonSnapshot.Name = "buttonSnapshot";
			this.buttonSnapshot.Size = new System.Drawing.Size(32, 32);
			this.buttonSnapshot.TabIndex = 41;
			this.toolTip1.SetToolTip(this.buttonSnapshot, "Snapshot");
			this.buttonSnapshot.Click += new System.EventHandler(this.buttonSnapshot_Click);
			this.buttonSnapshot.MouseMove += new System.Windows.Forms.MouseEventHandler(this.buttonSnapshot_MouseMove);
			// 
			// checkBoxMosaic
			// 
			this.checkBoxMosaic.Appearance = System.Windows.Forms.Appearance.Button;
			this.checkBoxMosaic.BackColor = System.Drawing.Color.LightGray;
			this.checkBoxMosaic.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxMosaic.BackgroundImage")));
			this.checkBoxMosaic.Image = ((System.Drawing.Image)(resources.GetObject("checkBoxMosaic.Image")));
			this.checkBoxMosaic.Location = new System.Drawing.Point(184, 75);
			this.checkBoxMosaic.Name = "checkBoxMosaic";
			this.checkBoxMosaic.Size = new System.Drawing.Size(32, 32);
			this.checkBoxMosaic.TabIndex = 98;
			this.toolTip1.SetToolTip(this.checkBoxMosaic, "Take a Tiled Image.");
			this.checkBoxMosaic.Click += new System.EventHandler(this.checkBoxMosaic_Click);
			this.checkBoxMosaic.CheckedChanged += new System.EventHandler(this.checkBoxMosaic_CheckedChanged);
			// 
			// checkBoxMovie
			// 
			this.checkBoxMovie.Appearance = System.Windows.Forms.Appearance.Button;
			this.checkBoxMovie.BackColor = System.Drawing.Color.LightGray;
			this.checkBoxMovie.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxMovie.BackgroundImage")));
			this.checkBoxMovie.Image = ((System.Drawing.Image)(resources.GetObject("checkBoxMovie.Image")));
			this.checkBoxMovie.Location = new System.Drawing.Point(184, 108);
			this.checkBoxMovie.Name = "checkBoxMovie";
			this.checkBoxMovie.Size = new System.Drawing.Size(32, 32);
			this.checkBoxMovie.TabIndex = 104;
			this.toolTip1.SetToolTip(this.checkBoxMovie, "Start movie recording");
			this.checkBoxMovie.Click += new System.EventHandler(this.checkBoxMovie_Click);
			this.checkBoxMovie.MouseMove += new System.Windows.Forms.MouseEventHandler(this.checkBoxMovie_MouseMove);
			this.checkBoxMovie.CheckedChanged += new System.EventHandler(this.checkBoxMovie_CheckedChanged);
			// 
			// checkBoxFluorOn
			// 
			this.checkBoxFluorOn.Appearance = System.Windows.Forms.Appearance.Button;
			this.checkBoxFluorOn.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(181)), ((System.Byte)(190)), ((System.Byte)(193)));
			this.checkBoxFluorOn.Image = ((System.Drawing.Image)(resources.GetObject("checkBoxFluorOn.Image")));
			this.checkBoxFluorOn.Location = new System.Drawing.Point(184, 211);
			this.checkBoxFluorOn.Name = "checkBoxFluorOn";
			this.checkBoxFluorOn.Size = new System.Drawing.Size(32, 32);
			this.checkBoxFluorOn.TabIndex = 103;
			this.toolTip1.SetToolTip(this.checkBoxFluorOn, "Turn Fluorescence On");
			this.checkBoxFluorOn.Click += new System.EventHandler(this.checkBoxFluorOn_Click);
			this.checkBoxFluorOn.MouseMove += new System.Windows.Forms.MouseEventHandler(this.checkBoxFluorOn_MouseMove);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(107, 32);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(35, 16);
			this.label1.TabIndex = 99;
			this.label1.Text = "Focus";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label2.Location = new System.Drawing.Point(107, 144);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(58, 16);
			this.label2.TabIndex = 100;
			this.label2.Text = "Brightness";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label3.Location = new System.Drawing.Point(100, 250);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(85, 16);
			this.label3.TabIndex = 101;
			this.label3.Text = "LiveImage Mag:";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.BackColor = System.Drawing.SystemColors.Control;
			this.label4.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label4.Location = new System.Drawing.Point(137, 93);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(37, 14);
			this.label4.TabIndex = 102;
			this.label4.Text = "microns";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label5.Location = new System.Drawing.Point(30, 19);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(27, 16);
			this.label5.TabIndex = 106;
			this.label5.Text = "1.5X";
			this.label5.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.toolTip1.SetToolTip(this.label5, "1.5x Magnification. Remember to turn knob on instrument to match software control" +
				".");
			// 
			// radioButtonFluoRed
			// 
			this.radioButtonFluoRed.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioButtonFluoRed.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(181)), ((System.Byte)(190)), ((System.Byte)(193)));
			this.radioButtonFluoRed.Enabled = false;
			this.radioButtonFluoRed.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.radioButtonFluoRed.Location = new System.Drawing.Point(24, 6);
			this.radioButtonFluoRed.Name = "radioButtonFluoRed";
			this.radioButtonFluoRed.Size = new System.Drawing.Size(25, 25);
			this.radioButtonFluoRed.TabIndex = 115;
			this.radioButtonFluoRed.Text = "R";
			this.radioButtonFluoRed.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.toolTip1.SetToolTip(this.radioButtonFluoRed, "Select the red fluorescence filter.");
			this.radioButtonFluoRed.CheckedChanged += new System.EventHandler(this.radioButtonFluoRed_CheckedChanged);
			// 
			// radioButtonFluoGreen
			// 
			this.radioButtonFluoGreen.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioButtonFluoGreen.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(181)), ((System.Byte)(190)), ((System.Byte)(193)));
			this.radioButtonFluoGreen.Enabled = false;
			this.radioButtonFluoGreen.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.radioButtonFluoGreen.Location = new System.Drawing.Point(53, 6);
			this.radioButtonFluoGreen.Name = "radioButtonFluoGreen";
			this.radioButtonFluoGreen.Size = new System.Drawing.Size(25, 25);
			this.radioButtonFluoGreen.TabIndex = 116;
			this.radioButtonFluoGreen.Text = "G";
			this.radioButtonFluoGreen.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.toolTip1.SetToolTip(this.radioButtonFluoGreen, "Select the green fluorescence filter.");
			this.radioButtonFluoGreen.CheckedChanged += new System.EventHandler(this.radioButtonFluoGreen_CheckedChanged);
			// 
			// radioButtonFluoBlue
			// 
			this.radioButtonFluoBlue.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioButtonFluoBlue.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(181)), ((System.Byte)(190)), ((System.Byte)(193)));
			this.radioButtonFluoBlue.Enabled = false;
			this.radioButtonFluoBlue.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.radioButtonFluoBlue.Location = new System.Drawing.Point(82, 6);
			this.radioButtonFluoBlue.Name = "radioButtonFluoBlue";
			this.radioButtonFluoBlue.Size = new System.Drawing.Size(25, 25);
			this.radioButtonFluoBlue.TabIndex = 117;
			this.radioButtonFluoBlue.Text = "B";
			this.radioButtonFluoBlue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.toolTip1.SetToolTip(this.radioButtonFluoBlue, "Select the blue fluorescence filter.");
			this.radioButtonFluoBlue.CheckedChanged += new System.EventHandler(this.radioButtonFluoBlue_CheckedChanged);
			// 
			// radioButtonFluoUV
			// 
			this.radioButtonFluoUV.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioButtonFluoUV.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(181)), ((System.Byte)(190)), ((System.Byte)(193)));
			this.radioButtonFluoUV.Enabled = false;
			this.radioButtonFluoUV.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.radioButtonFluoUV.Location = new System.Drawing.Point(111, 6);
			this.radioButtonFluoUV.Name = "radioButtonFluoUV";
			this.radioButtonFluoUV.Size = new System.Drawing.Size(25, 25);
			this.radioButtonFluoUV.TabIndex = 118;
			this.radioButtonFluoUV.Text = "UV";
			this.toolTip1.SetToolTip(this.radioButtonFluoUV, "Select the UV fluorescence filter.");
			this.radioButtonFluoUV.CheckedChanged += new System.EventHandler(this.radioButtonFluoUV_CheckedChanged);
			// 
			// radioButtonFluoTriplePass
			// 
			this.radioButtonFluoTriplePass.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioButtonFluoTriplePass.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(181)), ((System.Byte)(190)), ((System.Byte)(193)));
			this.radioButtonFluoTriplePass.Enabled = false;
			this.radioButtonFluoTriplePass.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.radioButtonFluoTriplePass.Location = new System.Drawing.Point(140, 6);
			this.radioButtonFluoTriplePass.Name = "radioButtonFluoTriplePass";
			this.radioButtonFluoTriplePass.Size = new System.Drawing.Size(25, 25);
			this.radioButtonFluoTriplePass.TabIndex = 119;
			this.radioButtonFluoTriplePass.Text = "TP";
			this.toolTip1.SetToolTip(this.radioButtonFluoTriplePass, "Select the triple pass fluorescence filter.");
			this.radioButtonFluoTriplePass.CheckedChanged += new System.EventHandler(this.radioButtonFluoTriplePass_CheckedChanged);
			// 
			// radioButtonFluoOPT
			// 
			this.radioButtonFluoOPT.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioButtonFluoOPT.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(181)), ((System.Byte)(190)), ((System.Byte)(193)));
			this.radioButtonFluoOPT.Enabled = false;
			this.radioButtonFluoOPT.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.radioButtonFluoOPT.Location = new System.Drawing.Point(169, 6);
			this.radioButtonFluoOPT.Name = "radioButtonFluoOPT";
			this.radioButtonFluoOPT.Size = new System.Drawing.Size(31, 25);
			this.radioButtonFluoOPT.TabIndex = 120;
			this.radioButtonFluoOPT.Text = "OPT";
			this.toolTip1.SetToolTip(this.radioButtonFluoOPT, "Select the user defined fluorescence filter.");
			this.radioButtonFluoOPT.CheckedChanged += new System.EventHandler(this.radioButtonFluoOPT_CheckedChanged);
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel1.Controls.Add(this.groupBoxFluoFilters);
			this.panel1.Controls.Add(this.groupBox1);
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(240, 340);
			this.panel1.TabIndex = 7;
			this.panel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseMove);
			this.panel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseDown);
			// 
			// groupBoxFluoFilters
			// 
			this.groupBoxFluoFilters.Controls.Add(this.radioButtonFluoOPT);
			this.groupBoxFluoFilters.Controls.Add(this.radioButtonFluoTriplePass);
			this.groupBoxFluoFilters.Controls.Add(this.radioButtonFluoUV);
			this.groupBoxFluoFilters.Controls.Add(this.radioButtonFluoBlue);
			this.groupBoxFluoFilters.Controls.Add(this.radioButtonFluoGreen);
			this.groupBoxFluoFilters.Controls.Add(this.radioButtonFluoRed);
			this.groupBoxFluoFilters.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBoxFluoFilters.Location = new System.Drawing.Point(8, 291);
			this.groupBoxFluoFilters.Name = "groupBoxFluoFilters";
			this.groupBoxFluoFilters.Size = new System.Drawing.Size(224, 37);
			this.groupBoxFluoFilters.TabIndex = 115;
			this.groupBoxFluoFilters.TabStop = false;
			// 
			// timerFocus
			// 
			this.timerFocus.Tick += new System.EventHandler(this.timerFocus_Tick);
			// 
			// timerBrightness
			// 
			this.timerBrightness.Tick += new System.EventHandler(this.timerBrightness_Tick);
			// 
			// timerAutofocusTimer
			// 
			this.timerAutofocusTimer.Interval = 200;
			this.timerAutofocusTimer.Tick += new System.EventHandler(this.timerAutofocusTimer_Tick);
			// 
			// timerTurret
			// 
			this.timerTurret.Interval = 300;
			this.timerTurret.Tick += new System.EventHandler(this.timerTurret_Tick);
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItem1});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.Text = "Options";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// pictureBoxFluorOn
			// 
			this.pictureBoxFluorOn.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxFluorOn.Image")));
			this.pictureBoxFluorOn.Location = new System.Drawing.Point(272, 64);
			this.pictureBoxFluorOn.Name = "pictureBoxFluorOn";
			this.pictureBoxFluorOn.Size = new System.Drawing.Size(24, 24);
			this.pictureBoxFluorOn.TabIndex = 41;
			this.pictureBoxFluorOn.TabStop = false;
			this.pictureBoxFluorOn.Visible = false;
			// 
			// pictureBoxMovieOn
			// 
			this.pictureBoxMovieOn.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxMovieOn.Image")));
			this.pictureBoxMovieOn.Location = new System.Drawing.Point(272, 98);
			this.pictureBoxMovieOn.Name = "pictureBoxMovieOn";
			this.pictureBoxMovieOn.Size = new System.Drawing.Size(24, 24);
			this.pictureBoxMovieOn.TabIndex = 42;
			this.pictureBoxMovieOn.TabStop = false;
			this.pictureBoxMovieOn.Visible = false;
			// 
			// pictureBoxNormal
			// 
			this.pictureBoxNormal.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxNormal.Image")));
			this.pictureBoxNormal.Location = new System.Drawing.Point(272, 136);
			this.pictureBoxNormal.Name = "pictureBoxNormal";
			this.pictureBoxNormal.Size = new System.Drawing.Size(24, 24);
			this.pictureBoxNormal.TabIndex = 43;
			this.pictureBoxNormal.TabStop = false;
			this.pictureBoxNormal.Visible = false;
			// 
			// pictureBoxSelected
			// 
			this.pictureBoxSelected.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxSelected.Image")));
			this.pictureBoxSelected.Location = new System.Drawing.Point(272, 168);
			this.pictureBoxSelected.Name = "pictureBoxSelected";
			this.pictureBoxSelected.Size = new System.Drawing.Size(24, 24);
			this.pictureBoxSelected.TabIndex = 44;
			this.pictureBoxSelected.TabStop = false;
			this.pictureBoxSelected.Visible = false;
			// 
			// UserControlObserveTools1
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.pictureBoxSelected);
			this.Controls.Add(this.pictureBoxNormal);
			this.Controls.Add(this.pictureBoxMovieOn);
			this.Controls.Add(this.pictureBoxFluorOn);
			this.Controls.Add(this.panel1);
			this.Name = "UserControlObserveTools1";
			this.Size = new System.Drawing.Size(328, 352);
			this.Load += new System.EventHandler(this.UserControlObserveTools1_Load);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.UserControlObserveTools1_MouseDown);
			this.groupBox1.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.groupBoxFluoFilters.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// Also set from outside the control; while true, DisplayOptions returns at once and
		/// brightness edits go to the temp fields.
		/// </summary>
		public bool OptionsOpened
		{
			get
			{
				return _OptionsOpened;
			}
			set
			{
				_OptionsOpened = value;
			}
		}

		public inspectOptionPages OptionsTab
		{
			get
			{
				return _OptionsTab;
			}
			set
			{
				_OptionsTab = value;
				// When the dialog is open, switching tab pushes that tab's temp brightness to the
				// hardware and the parent; when closed, only the stored tab changes.
				if (!OptionsOpened) 
					return;

				switch(_OptionsTab)
				{
				    case inspectOptionPages.tabPageFluor:
					    SetBrightness(tempfluoBrightness);
					    api.NotifyParentForm(userControlClicks.conChangeBrightness, userControlTypes.controlSelf, currentBrightnessValue);
					    break;
				    case inspectOptionPages.tabPageIllumination:
					    SetBrightness(tempbrightBrightness);
					    api.NotifyParentForm(userControlClicks.conChangeBrightness, userControlTypes.controlSelf, currentBrightnessValue);
					    break;
				}
			}
		}

		//login and logout
		public bool UserLogin()
		{
			// Reloads the saved settings and reapplies brightfield lamp power, camera properties,
			// gain and brightness, in that order; always returns true.
			bool bRetValue = true;

			DeserializeObserveSettings();

			api.hardware.SetLampPower(brightLampIntensity);

			SetVideoProperties();
			api.SetGain(brightCameraGain);

			currentBrightnessValue = brightBrightness;
			SetBrightness(currentBrightnessValue);
			return bRetValue;
		}

		public bool UserLogoff() //handle logoff
		{
			bool bRetValue = true;
			// Camera properties are read back from the video source first so that the file written
			// next holds what the user last set.
			GetVideoProperties();
			SerializeObserveSettings();
			return bRetValue;
		}

		//utilities
		public bool IsDicEnabled()
		{
			return checkBoxDIC.Checked;
		}
		public void GetVideoProperties()
		{
			// Copies the live camera properties into savCamProps, which the serializer writes.
			api.GetVideoProperties(ref savCamProps);

		}
		public void SetVideoProperties()
		{
			api.SetVideoProperties(savCamProps);
		}
		public void RestoreDiffuserPos()
		{
			// Moves the lamp diffuser back to the position stored in savCamProps, cast to the
			// hardware's position enum.
			api.hardware.MoveLampDiffuserEx((diffPosition)savCamProps.DiffuserPos);
		}
		/// <summary>
		/// Reads AutoBrightness from the instrument settings XML; if the file cannot be read the
		/// target keeps its old value and a message is written to the error log.
		/// </summary>
		public void SetAutoBrightnessToDefault()
		{
			FileManager.InstrumentSettings Settings = null;
			try 
			{
				string filename = api.files.GetXMLFilename(XMLFile.InstrumentSettings,false);
				Settings = new InstrumentSettings(filename);
				tgtBrightnessIndex = Settings.Values.InstrumentDefaults.AutoBrightness;
			}
			catch
			{
                string msg = api.GetMessage(msgID.InvalidXMLFile);
                api.files.errorLogger.WriteToLog(
                    String.Format(msg, "ObserveTools","InstrumentSettings.xml"));
			}
		}

		public void DisplayOptions()
		{
			DisplayOptions(inspectOptionPages.tabPageIllumination);
		}

		/// <summary>
		/// Temp brightnesses are seeded from the live values and the tab is set before
		/// OptionsOpened becomes true, so the OptionsTab setter does not push a brightness to the
		/// hardware while the dialog is opening.
		/// </summary>
		public void DisplayOptions(inspectOptionPages opage)
		{
			if(OptionsOpened) 
				return;
			if(api != null)
			{
				tempfluoBrightness = fluoBrightness;
				tempbrightBrightness = brightBrightness;
				OptionsTab = opage;
				InspectOptions objOptionsForm = new InspectOptions(api, this, opage);
				OptionsOpened = true;
				objOptionsForm.Show();
			}
		}
		/// <summary>
		/// Only right-button releases open the dialog; the focus, brightness and slider mouse-up
		/// handlers route through here.
		/// </summary>
		public void DisplayOptions(System.Windows.Forms.MouseEventArgs e, inspectOptionPages opage)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				DisplayOptions(opage);
			}
		}

		// update parameters from the Options dialog
		public void CloseOptionsProc(bool bUpdate) 
		{
			// The 1.5x state can change in the dialog, so the checkbox and zoom label are resynced
			// from the hardware, in every mode.
			if (checkBox15Xmag.Checked != api.hardware.LensMagnifier)
			{
				checkBox15Xmag.Checked = api.hardware.LensMagnifier;
				labelZoom.Text = ((int) (api.hardware.GetCurrentObjMagnification() * magnificationFactor)).ToString();
				labelZoom.Refresh();			
			}
			// With phase contrast or DIC active, only the 1.5x state is resynced; the temp
			// brightnesses are neither committed nor applied.
			if (checkBoxPC.Checked || checkBoxDIC.Checked)
				return;

			if(bUpdate)
			{
				brightBrightness = tempbrightBrightness;
				fluoBrightness = tempfluoBrightness;
				// The exponent is integer division, so a live gain of 400 and snap gain of 100
				// give 300/150 = 2 and a factor of 4, a gain gap under 150 gives a factor of 1,
				// and a gap of -300 gives 0.25.
				fluoSnapBrightness= fluoBrightness * (float)Math.Pow(2.0,(fluoCameraGain-fluoSnapCameraGain)/150);
			}
			currentBrightnessValue = fluorOn ? brightBrightness : fluoBrightness;
			if (fluorOn)
			{
				SetFluorescenceOn();
			} else
			{
				SetBrightfieldOn();
			}
		}
		/// <summary>
		/// Stores the value and refreshes the label and status bar without moving the focus
		/// hardware.
		/// </summary>
		public void SetFocus(float focusValue)
		{
			currentFocusValue = focusValue;
			UpdateFocus(focusValue);
		}
		/// <summary>
		/// Routes the value by context: to the temp field of the open options tab, else to
		/// fluoBrightness or brightBrightness depending on fluorOn, then updates the label and
		/// sends the value to the hardware.
		/// </summary>
		public void SetBrightness(float brightnessValue)
		{

			currentBrightnessValue = brightnessValue;
			if (OptionsOpened)
			{
				if (OptionsTab == inspectOptionPages.tabPageFluor)
				{
					tempfluoBrightness = currentBrightnessValue;
				}	else if (OptionsTab == inspectOptionPages.tabPageIllumination)
				{
					tempbrightBrightness = currentBrightnessValue;
				}
			}	
			else if (fluorOn)
			{
				fluoBrightness = currentBrightnessValue;
			} else
			{
				brightBrightness = currentBrightnessValue;
			}
			// Values above 0.010 show as seconds and the rest as milliseconds, so 0.25 becomes
			// 0.250s and 0.005 becomes 5.0ms; exactly 0.010 shows as 10.0ms.
			string fmt = currentBrightnessValue > 0.010 ? "#0.000s" : "#0.0ms";
			float f =  currentBrightnessValue;
			f *= currentBrightnessValue > 0.010 ? 1 : 1000;
			labelBrightnessValue.Text = f.ToString(fmt);
			api.hardware.SetCurrentBrightness(brightnessValue);
		}

		/// <summary>
		/// Reads a level twice from GetFocusBrightness and stores their mean as the autobrightness
		/// target.
		/// </summary>
		public void SaveAutoBrightnessIndex()
		{
			float dummy = 0;
			float indLevel_x0 = 0;
			this.api.GetFocusBrightness(ref dummy, ref indLevel_x0);//index=0
			float indLevel_x1 = 0;
			this.api.GetFocusBrightness(ref dummy, ref indLevel_x1);//index=1
			tgtBrightnessIndex = (indLevel_x0 + indLevel_x1) / 2.0f;
		}
		/// <summary>
		/// Completion callback passed to api.ChangeLens: it records the hardware state, rescales
		/// brightness, rereads focus, checks which turret position was reached, syncs the slider,
		/// then restarts video and overlays.
		/// </summary>
		private void ChangeLensDone(hardwareState state)
		{
			int retLens = 0;
			api.hardware.SetLensPositionState(currentLens, state);
			float bmin = 0, bmax = 0, binc = 0;
			api.GetBrightnessRange(ref bmin, ref bmax, ref binc, ref linearIncrements, ref brightnessDelta);
			// The current brightness is multiplied by the hardware's BrightnessMultiplier and
			// applied through SetBrightness, which also stores it for the active mode.
			SetBrightness(api.hardware.BrightnessMultiplier * currentBrightnessValue);
			api.hardware.GetCurrentFocusPosition(ref currentFocusValue);
			UpdateFocus(currentFocusValue);
			string lensName = "";
			// If the turret position cannot be read, video stops and the turret is halted before
			// the user is told.
			if (!api.hardware.GetCurrentLens(ref retLens, ref lensName))
			{
				api.StopVideo();
				api.hardware.HaltInstrument(hardwareType.hwTURRET);
				MessageBox.Show(api.GetMessage(msgID.ObservetoolsObjDetecFail));
				api.files.errorLogger.WriteToLog(msgID.ObservetoolsObjDetecFail);
			}
			else if( retLens>0 && retLens<7 )
			{
				// Positions 1 to 6 are mapped through the objective's magnification index to a
				// packed slider slot; the slider is 1-based, hence mspos + 1.
				int objMag = 0;
				int mspos;
				if(	api.hardware.GetObjective(retLens, ref objMag) && 
					GetLensPositionOnMagSlider(objMag,out mspos)   )
				{
					magSlider1.set_CurLens(true, mspos + 1);
					lastObjectiveValue = magSlider1.get_CurLens(true);
				}
			}
			else 
			{
				// Any other reported position, including 0, is treated as a failed move and halts
				// the turret.
				api.StopVideo();
				api.hardware.HaltInstrument(hardwareType.hwTURRET);
				string msgFormat = api.GetMessage(msgID.ObservetoolsLensPosFail);
				string msg = string.Format(msgFormat, retLens);
				MessageBox.Show(msg);
				api.files.errorLogger.WriteToLog(msg);
			}
			
			// Undoes the wait cursor and turret timer started by ChangeLens.
			this.Cursor = Cursors.Default;
			timerTurret.Stop();
			// Without a focus range the method returns here, so video is not restarted and the
			// later autofocus, status and zoom steps are skipped.
			if (!api.hardware.GetFocusRanges(ref focusMinz, ref focusMaxz))
			{
				string msg = api.GetMessage(msgID.ObservetoolsGetFocusRangeFail);
				MessageBox.Show(String.Format(msg, lensName));
				return;
			}

			api.StartVideo();
			api.UpdateOverlay();
			api.NotifyParentForm(userControlClicks.conTrackScale, userControlTypes.controlObserveTools, 0);
			api.UpdateOverview();
			// Autofocus follows a lens change only when tracking is on and the hardware asks for
			// it; the focus label is then refreshed from the new position.
			if (api.AFTracking && api.hardware.GetExeAutofocus())
			{ 
				api.Autofocus();	
				api.hardware.GetCurrentFocusPosition(ref currentFocusValue);
				UpdateFocus(currentFocusValue);
			}

			// objFull is indexed by the hardware's current objective (0 = 2X to 6 = 100X) for the
			// status line; a turret read of 0 shows as [NoRead].
			string[] objFull = {"2X","4X","10X","20X","40X","60X","100X"};
			string msgStr = "Current turret={0}, obj.mag={1}";
			api.UpdateStatusBarLog(string.Format(msgStr, (retLens>0?retLens.ToString():"[NoRead]"), objFull[(int)api.hardware.CurrentObjective]));
			// Each lens change resets the display zoom to 100 percent, which also updates
			// labelZoom and notifies the parent.
			magSlider1_ChangeZoom(100);

			if (checkBoxPC.Checked)
			{
 				// The phase-contrast condenser is reselected after the move while phase contrast
 				// is on.
 				api.hardware.SelectCondenser(FileManager.CondenserType.PhaseContrast);		
			}
		}

		public void moveStageDone(hardwareState state)
		{
			string msg = api.GetMessage(msgID.ObservetoolsMoveStageFail);
			MessageBox.Show(msg);
		}
		/// <summary>
		/// Resizes an open static image to the current zoom width from api.GetZoomFactor; does
		/// nothing to it when no snapshot window is open.
		/// </summary>
		public void UpdateControl()
		{
			float width = 0, height = 0, x = 0, y = 0, dt = 0;
			if (staticImage != null)
			{
				api.GetZoomFactor(ref width, ref height, ref x, ref y, ref dt);
				staticImage.ResizePicture(width);
			}
			CommonTypesParms.drawingTool tool = default(CommonTypesParms.drawingTool);
			api.GetDrawingTool(ref tool);

		}
		/// <summary>
		/// Reloads the brightness range, reapplies the brightfield brightness, and sets the
		/// brightfield gain raised to at least the minimum from GetGainRange.
		/// </summary>
		public void GetBrightness()
		{
			float newBrightness = 0;
			api.GetBrightnessRange(ref brightnessMin, ref brightnessMax, ref newBrightness, ref linearIncrements, ref brightnessDelta);
			currentBrightnessValue = brightBrightness;
			SetBrightness(currentBrightnessValue);
			int gaSta = 0, gaMin = 0, gaMax = 0, gain = 0;
			api.GetGainRange(ref gaSta, ref gaMin, ref gaMax, ref gain);
			api.SetGain(brightCameraGain < gaSta ? gaSta : brightCameraGain);
		}

		/// <summary>
		/// Finds the packed slider slot (0-based) whose label matches objective index newLens; for
		/// example with only 4x, 10x and 40x fitted, objstrings starts 4x, 10x, 40x, so newLens 2
		/// (10x) gives mspos 1, shown as slot 2; returns false if that objective is absent.
		/// </summary>
		private bool GetLensPositionOnMagSlider(int newLens, out int mspos)
		{
			bool bRetValue = false;
			mspos = 0;
			String[] objFull = {"2x","4x","10x","20x","40x","60x","100x"};
			mspos = 0;
			while(mspos < 7)
			{
				if(objstrings[mspos] == objFull[newLens])
				{
					bRetValue = true;
					break;
				}
				mspos++;
			}
			return bRetValue;
		}
		
		/// <summary>
		/// Moves the slider to an objective changed elsewhere and records it, without commanding
		/// the turret.
		/// </summary>
		public void ObjectiveChangedExternally(int newLens)
		{
			int mspos;
			if( GetLensPositionOnMagSlider(newLens,out mspos) )
			{
				magSlider1.set_CurLens(true, mspos + 1);
				currentLens = newLens;
				magSlider1_ChangeZoom(100);
			}
		}

		/// <summary>
		/// Every key reaching this control is forwarded to the main form; returning false leaves
		/// the key out of this control's own input handling.
		/// </summary>
		protected override bool IsInputKey(Keys keyData)
		{
			api.GiveKeyToMainform(keyData);
			return false;
		}

		/// <summary>
		/// The label shows the position plus the hardware's display offset, rounded to whole units;
		/// at 0.9 or below the label keeps its previous text, and the status bar repeats whatever
		/// the label shows.
		/// </summary>
		protected void UpdateFocus(float focusValue)
		{
			float f = focusValue + this.api.hardware.ZDisplayOffset;
			if (focusValue > 0.9f)
			{
				labelFocusValue.Text = f.ToString("#0");
			}
			string txt = "z="+labelFocusValue.Text;
			UpdateStatus(txt);
		}
		protected void UpdateStatus(string txt) 
		{
			if (api != null)
			{
				api.UpdateStatusBar(null, null, txt, null);
			}
		}

		/// <summary>
		/// Looks up a public method named GetApiInterface on the parent form's type and calls it
		/// with argument 1; the binding flags go to Invoke, not to the lookup, and if the method is
		/// absent api stays null.
		/// </summary>
		private void GetParentsApiInterface()
		{
			Type parentType = this.ParentForm.GetType();
			BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Public |
				BindingFlags.Static | BindingFlags.DeclaredOnly;
			MethodInfo method = parentType.GetMethod("GetApiInterface");
			object [] prms = {1};
			if (null != method)
			{
				object ret = method.Invoke(this.ParentForm, flags, null, prms, null);
				api = (P3api) ret;
						
			}
		}

		#region serialization
		/// <summary>
		/// Writes the settings as a sequence of separately serialized values;
		/// DeserializeObserveSettings reads them back in exactly this order and types, so any
		/// change here must be made there too.
		/// </summary>
		private void SerializeObserveSettings()
		{
			string filename = api.files.GetFilename(BinaryFile.Observetools,false);
			// Any previous file is deleted and a new one created, so a failed write leaves a
			// partial file rather than the old one.
			if(System.IO.File.Exists(filename)) 
				System.IO.File.Delete(filename);
			System.IO.FileStream fileStream = new FileStream(filename, FileMode.Create);
			BinaryFormatter b = new BinaryFormatter();

			try 
			{
				b.Serialize(fileStream, fluoLampOn); //1
				b.Serialize(fileStream, fluoBrightness); //2
				b.Serialize(fileStream, fluoSnapBrightness); //3
				b.Serialize(fileStream, fluoLampIntensity); // 4
				b.Serialize(fileStream, fluoCameraGain); // 5
				b.Serialize(fileStream, fluoSnapCameraGain); // 6
				b.Serialize(fileStream, fluoIntensity); // 7
				b.Serialize(fileStream, fluoTimedExposure); // 8
				b.Serialize(fileStream, brightLampOn); // 10
				b.Serialize(fileStream, brightBrightness); // 11
				b.Serialize(fileStream, brightLampIntensity); // 12
				b.Serialize(fileStream, brightCameraGain); // 13
				b.Serialize(fileStream, savCamProps.Brightness); // 14
				b.Serialize(fileStream, savCamProps.Hue); // 15
				b.Serialize(fileStream, savCamProps.Saturation); // 16
				b.Serialize(fileStream, savCamProps.WhitebalAuto); // 17
				b.Serialize(fileStream, savCamProps.WhitebalBlue); // 18
				b.Serialize(fileStream, savCamProps.WhitebalRed); // 19
				b.Serialize(fileStream, savCamProps.Gain); // 20
				b.Serialize(fileStream, savCamProps.Exposure); // 21
				b.Serialize(fileStream, tgtBrightnessIndex); // 22
				int lampOn = 0, lampInt = 0, diffPos = 0;//23
				// Lamp power and on state are queried live but only the diffuser position is
				// stored; it is read back into savCamProps.DiffuserPos.
				api.hardware.GetLampPwrOnDiff(ref lampInt, ref lampOn, ref diffPos);
				b.Serialize(fileStream, diffPos); // 24
				// The four mode settings objects are written whole, so their types must stay
				// binary-serializable and compatible with files already written.
				b.Serialize(fileStream, BrightfieldSettings); //whole class
				b.Serialize(fileStream, FluorescenceSettings); //whole class
				b.Serialize(fileStream, DICSettings); //whole class
				b.Serialize(fileStream, PhaseContrastSettings); //whole class
			}
			catch(SerializationException ex) 
			{
				throw ex;
			}
			finally
			{
				fileStream.Close();
			}
		}

		/// <summary>
		/// Uses the per-user file if present, else the file named by GetFilename with true, and
		/// returns leaving all fields unchanged when neither exists.
		/// </summary>
		private void DeserializeObserveSettings()
		{
			string filename = api.files.GetFilename(BinaryFile.Observetools,false);
			if(!System.IO.File.Exists(filename)) 
			{
				filename = api.files.GetFilename(BinaryFile.Observetools, true);
				if(!System.IO.File.Exists(filename)) 
				{
					return;
				}
			}

			System.IO.FileStream fileStream = new FileStream(filename, FileMode.Open);
			// Any read failure, such as a shorter file or a type mismatch, is swallowed by the
			// empty catch, so fields read before the failure keep their new values and the rest
			// keep their old ones.
			try
			{
				BinaryFormatter b = new BinaryFormatter();
				
				fluoLampOn = (bool)b.Deserialize(fileStream); // 1
				fluoBrightness = (float)b.Deserialize(fileStream); // 2
				fluoSnapBrightness = (float)b.Deserialize(fileStream); // 3
				fluoLampIntensity = (int)b.Deserialize(fileStream); // 4
				fluoCameraGain = (int)b.Deserialize(fileStream); // 5
				fluoSnapCameraGain = (int)b.Deserialize(fileStream); // 6
				fluoIntensity = (int)b.Deserialize(fileStream); // 7
				fluoTimedExposure = (bool)b.Deserialize(fileStream); // 8
				brightLampOn = (bool)b.Deserialize(fileStream); // 10
				brightBrightness = (float)b.Deserialize(fileStream); // 11
				brightLampIntensity = (int)b.Deserialize(fileStream); // 12
				brightCameraGain = (int)b.Deserialize(fileStream); // 13
				// savCamProps is replaced by a new object, so camera properties not stored in the
				// file keep that object's defaults.
				savCamProps = new camVCDprops();
				savCamProps.Brightness = (int)b.Deserialize(fileStream); // 14
				savCamProps.Hue = (int)b.Deserialize(fileStream); // 15
				savCamProps.Saturation = (int)b.Deserialize(fileStream); // 16
				savCamProps.WhitebalAuto = (bool)b.Deserialize(fileStream); // 17
				savCamProps.WhitebalBlue = (int)b.Deserialize(fileStream); // 18
				savCamProps.WhitebalRed = (int)b.Deserialize(fileStream); // 19
				savCamProps.Gain = (int)b.Deserialize(fileStream); // 20
				savCamProps.Exposure = (float)b.Deserialize(fileStream); // 21
				tgtBrightnessIndex = (float)b.Deserialize(fileStream); // 22
				// A stored target of zero means no target was saved, so the instrument default is
				// loaded instead.
				if(tgtBrightnessIndex == 0)
					SetAutoBrightnessToDefault();
				savCamProps.DiffuserPos = (int)b.Deserialize(fileStream); // 23
				BrightfieldSettings = (XTIlluminationModeSettings)b.Deserialize(fileStream); // whole class
				FluorescenceSettings = (XTIlluminationModeSettings)b.Deserialize(fileStream); // whole class
				DICSettings = (XTIlluminationModeSettings)b.Deserialize(fileStream); // whole class
				PhaseContrastSettings = (XTIlluminationModeSettings)b.Deserialize(fileStream); // whole class
			}
			catch
			{
			}
			finally
			{
				fileStream.Close();
			}
		}
		#endregion

		/// <summary>
		/// Starts an asynchronous turret move to objective index newLens (0 = 2x to 6 = 100x);
		/// returns false and puts the slider back when the move is refused or fails to start, and
		/// ChangeLensDone finishes a started move.
		/// </summary>
		private bool ChangeLens(int newLens)
		{
			int mspos;
			// Outside simulation a refused move snaps the slider back to the current lens and
			// shows the mosaic-related message.
			if (!api.ChangeLensOKAtPoint(newLens) && !api.Simulate())
			{
				if(GetLensPositionOnMagSlider(currentLens,out mspos) )
				{
					magSlider1.set_CurLens (true, mspos+1);
				}
				string msg = api.GetMessage(msgID.ObservetoolsIsMosaicON);
				MessageBox.Show(msg);
				return false;
			}
			// The parent is notified before the turret move starts.
			api.NotifyParentForm(userControlClicks.conMoveStageEx, userControlTypes.controlSelf, 0);

			instrumentDelegate idlg = new instrumentDelegate(this.ChangeLensDone);
			string lensName = null;
			if (api != null)
			{
				// currentLens is updated before the move completes, so ChangeLensDone and the
				// depth-of-field lookups already see the new lens; a failed move puts the old one back.
				int oldLens = currentLens;
				currentLens = newLens;
				this.Cursor = Cursors.WaitCursor;
				timerTurret.Start();
				if (!api.ChangeLens(newLens, ref lensName, idlg))
				{
					currentLens = oldLens;
					string msg = api.GetMessage(msgID.ObservetoolsObjMoveFail);
					MessageBox.Show(String.Format(msg, lensName, newLens));
					this.Cursor = Cursors.Default;
					api.StartVideo();
					api.UpdateOverlay();
					return false;
				}
				else
				{
					// Records the slider slot only after the move has been accepted.
					lastObjectiveValue = magSlider1.get_CurLens(true);
				}
				this.Cursor = Cursors.Default;
				// In simulation the video, overlay and overview are refreshed here.
				if (api.Simulate() == true)
				{
					api.StartVideo();
					api.UpdateOverlay();
					api.UpdateOverview();
				}
			} else
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Translates a 1-based slider slot into an objective index through its label and moves the
		/// turret when that objective is fitted; the zoom is reset to 100 percent first, even for
		/// an out-of-range slot.
		/// </summary>
		private void ProcessObjectiveSliderMove(int objvalue)
		{
			magSlider1_ChangeZoom(100);
			if(objvalue < 1 || objvalue > 7 ) 
				return;
			bool lensChanged = false;
			int newLens = -1;
			switch(objstrings[objvalue-1])
			{
				// newLens is set from the label whether or not the objective flag is set, so the
				// parent is told the requested objective even when no move was made.
				case "100x": if (Button100X) lensChanged = ChangeLens(6); newLens = 6; break;
				case "60x": if (Button60X) lensChanged = ChangeLens(5); newLens = 5; break;
				case "40x": if (Button40X) lensChanged = ChangeLens(4); newLens = 4; break;
				case "20x": if (Button20X) lensChanged = ChangeLens(3); newLens = 3; break;
				case "10x": if (Button10X) lensChanged = ChangeLens(2); newLens = 2; break;
				case "4x": if (Button4X) lensChanged = ChangeLens(1); newLens = 1; break;
				case "2x": if (Button2X) lensChanged = ChangeLens(0); newLens = 0; break;
			}
			// When no move was made, the turret is halted and live video and overlay are
			// restarted.
			if(!lensChanged)
			{
				api.hardware.HaltInstrument(hardwareType.hwTURRET);
				api.StartVideo();
				api.UpdateOverlay();
			}
			// newLens is -1 when the slot's label matched none of the cases, such as an empty
			// slot.
			api.NotifyParentForm(userControlClicks.conObjectiveChanged, userControlTypes.controlSelf, newLens);
		}

		private void DoObjectiveScaling()
		{
			// A zero or negative factor is not sent to the parent.
			if(magnificationFactor <= 0) 
				return;
			//scale objective should be done only for image acquisition.  Scale objective does not correspond to a physical lens and is used to modify the physical lens value used by the above api object.
			api.NotifyParentForm(userControlClicks.conScaleObjective, userControlTypes.controlSelf, magnificationFactor);
		}
		//cleanup and close
		private void ResetCameraDefaults()
		{
			// Replaces hue, saturation and both white-balance values in savCamProps with the
			// instrument defaults; any exception is only logged.
			FileManager.InstrumentSettings Settings = null;
			try
			{
				string filename = api.files.GetXMLFilename(XMLFile.InstrumentSettings,false);
				Settings = new InstrumentSettings(filename);

				savCamProps.Hue = Settings.Values.CameraDefaults.Hue;
				savCamProps.Saturation = Settings.Values.CameraDefaults.Saturation;
				savCamProps.WhitebalBlue = Settings.Values.CameraDefaults.WhiteBalBlue;
				savCamProps.WhitebalRed = Settings.Values.CameraDefaults.WhiteBalRed;
			}
			catch (Exception e)
			{
				api.WriteToLog("Exception: " + e.Message);
			}
		}
		/// <summary>
		/// Setup order matters: api first, then saved settings, camera defaults, stage
		/// coefficients, the objective list and slider, the starting lens, focus, brightness, icons
		/// and fluorescence cubes.
		/// </summary>
		private void UserControlObserveTools1_Load(object sender, System.EventArgs e)
		{
			// Every later step uses api, so it must be fetched before anything else.
			GetParentsApiInterface();
			DeserializeObserveSettings();
			
			try
			{
				// Any of these four camera values at zero is taken as unset, and all four are
				// replaced by instrument defaults.
				if (savCamProps.Hue == 0 || savCamProps.Saturation == 0 ||
					savCamProps.WhitebalBlue == 0 || savCamProps.WhitebalRed == 0)
				{
					ResetCameraDefaults();
				}
			} 
			catch (Exception ex) 
			{
				ResetCameraDefaults();
				api.WriteToLog("Invalid camera settings loaded.");
				api.WriteToLog("ObserveTools: " + ex.Message);
			}

			//coefficients used to block select certain objective/zoom combinations when mosaic is present
			int k;
			// Defaults every coefficient to 1 so objectives missing from the stage specification
			// still have a value.
			for(k = 0; k < 10; k++)
			{
				pixelmicron[k] = 1;
			}
			FileManager.stageSerializer stageSpecification = null;
			string xmlStageFilename = api.files.GetXMLFilename(XMLFile.stageSpecification, false);
			System.Xml.Serialization.XmlSerializer s = null;
			System.IO.FileStream fileStage = null;
			string msgStr;
			try
			{
				fileStage = new FileStream(xmlStageFilename, FileMode.Open);
				s = new XmlSerializer(typeof(stageSerializer));
				stageSpecification = (stageSerializer) s.Deserialize(fileStage);
				fileStage.Close();
			} 
			catch 
			{
                if (fileStage != null)
                    fileStage.Close();
                msgStr = api.GetMessage(msgID.InvalidXMLFile);
                api.files.errorLogger.WriteToLog(
                    String.Format(msgStr, "ObserveTools", xmlStageFilename));
			}
			if (stageSpecification != null)
			{
				// Coefficients are stored highest magnification first, so index 0 is 100X and
				// index 6 is 2X.
				pixelmicron[6] = stageSpecification.CoefficientObjective2X;
				pixelmicron[5] = stageSpecification.CoefficientObjective4X;
				pixelmicron[4] = stageSpecification.CoefficientObjective10X;
				pixelmicron[3] = stageSpecification.CoefficientObjective20X;
				pixelmicron[2] = stageSpecification.CoefficientObjective40X;
				pixelmicron[1] = stageSpecification.CoefficientObjective60X;
				pixelmicron[0] = stageSpecification.CoefficientObjective100X;
			}

			//handle available lenses for initialization
			int i;
			// Eight empty names are prepared so unfilled entries are blank rather than null when
			// matched below.
			string[] strNames = new String[8];
			for (i = 0; i < 8; i++) 
			{
				strNames[i] = "";
			}
			string objType = "";
			if(api != null)
			{
				api.hardware.GetAvailableLenses(ref strNames, ref objType);
			}
			for(i = 0; i < 7; i++)
			{
				objstrings[i] = "";
			}
			// A name counts only if the label appears after its first character, so "Obj 10X"
			// marks 10x into slot 2, while a name starting with the label is skipped.
			for(i = 0; i < strNames.Length; i++)
			{
				if(strNames[i].IndexOf("2X",0) > 0) 
				{
					Button2X = true;
					objstrings[0] = "2x";
				} 
				else if (strNames[i].IndexOf("4X",0) > 0) 
				{
					Button4X = true;
					objstrings[1] = "4x";
				} 
				else if (strNames[i].IndexOf("10X",0) > 0) 
				{
					Button10X = true;
					objstrings[2] = "10x";
				} 
				else if (strNames[i].IndexOf("20X",0) > 0) 
				{
					Button20X = true;
					objstrings[3] = "20x";
				} 
				else if (strNames[i].IndexOf("40X",0) > 0) 
				{
					Button40X = true;
					objstrings[4] = "40x";
				} 
				else if (strNames[i].IndexOf("60X",0) > 0) 
				{
					Button60X = true;
					objstrings[5] = "60x";
				} 
				else if (strNames[i].IndexOf("100X",0) > 0) 
				{
					Button100X = true;
					objstrings[6] = "100x";
				}
					
			}
			// Packs labels to the front: for each empty slot the next non-empty later slot is
			// moved in, so "", 4x, "", 20x becomes 4x, 20x, "", ""; the loop stops once no later
			// label is found.
			int jj = 0;
			for(i = 0; i < 7; i++)
			{
				if(objstrings[i] == "") //move found obj to start of list and blank to end
				{
 					for(jj = i; jj < 7; jj++) //shift
					{
						if(objstrings[jj] != "")
						{
							objstrings[i] = objstrings[jj];
							objstrings[jj] = "";
							break;
						}
					}
					if(jj == 7) 
						break; //full
				}
			}
			// Zoom step i is the ratio between neighbouring objectives as a percentage in integer
			// arithmetic: with 4x, 10x and 40x, steps are 250 and 400, and unused steps stay 200.
			int[] objZoomSteps = new int[6] {200,200,200,200,200,200 }; 
			for(i = 0; i < 6; i++)
			{
				if (objstrings[i] != "")
				{
					objMagnifications[i]= Convert.ToInt16(objstrings[i].TrimEnd(new char[] {'x'})); //won't be empty
					if (i > 0)
						objZoomSteps[i-1] = 100 * objMagnifications[i] / objMagnifications[i-1];
				} else break;
			}
			// Only the first six packed slots are given labels and zoom steps on the slider.
			magSlider1.SetLabels(objstrings[0], objstrings[1], objstrings[2], objstrings[3], objstrings[4], objstrings[5]);
			magSlider1.SetZoomSteps(objZoomSteps[0], objZoomSteps[1], objZoomSteps[2], objZoomSteps[3], objZoomSteps[4], objZoomSteps[5]);
			labelZoom.Text = ((int) api.hardware.GetCurrentObjMagnification()).ToString();
			checkBox15Xmag.Checked = api.hardware.LensMagnifier;
			// When a 2x objective is fitted, the session starts on it, which is slider slot 1
			// after packing.
			if (Button2X)
			{
				ChangeLens(0);//2x
				lastObjectiveValue = 1;
			}

			//Focus
			if (!api.hardware.GetFocusRanges(ref focusMinz, ref focusMaxz))
			{
				string msg = api.GetMessage(msgID.ObservetoolsGetFocusRangeFail);
				MessageBox.Show(String.Format(msg, objType));
				return;
			}
			// The starting focus step is the 2x depth of field.
			focusDelta = depthOfField[0];

			api.hardware.GetCurrentFocusPosition(ref currentFocusValue);
			UpdateFocus(currentFocusValue);
			//Brightness
			float temp = 0;
			// Default step of 5 in case GetBrightnessRange leaves it unchanged.
			brightnessDelta = 5;
			api.GetBrightnessRange(ref brightnessMin, ref brightnessMax, ref temp, ref linearIncrements, ref brightnessDelta);
			currentBrightnessValue = brightBrightness;
			SetBrightness(currentBrightnessValue);

			System.Resources.ResourceManager resources =
				new System.Resources.ResourceManager(typeof(UserControlObserveTools1));
			// The off icons are the buttons' own designer images and the on icons come from hidden
			// picture boxes; all four are released in Dispose.
			fluorOFFImage = (System.Drawing.Image)(resources.GetObject("checkBoxFluorOn.Image"));
			fluorONImage = (System.Drawing.Image)(resources.GetObject("pictureBoxFluorOn.Image"));
			movieOFFImage = (System.Drawing.Image)(resources.GetObject("checkBoxMovie.Image"));
			movieONImage = (System.Drawing.Image)(resources.GetObject("pictureBoxMovieOn.Image"));
			checkBoxFluorOn.Image = fluorOFFImage;
			int[] fluoConfig = null;
			// fluoConfig lists the cube type at each turret position; FluoAvailableCubes[type]
			// receives position + 1, and types outside the array are ignored.
			if (api.hardware.GetFluoTurretSetup(ref fluoConfig))
			{
				for(i = 0; i < fluoConfig.Length; i++) 
				{
					int cubeType = fluoConfig[i];
					if (cubeType >= 0 && cubeType < FluoAvailableCubes.Length)
					{
						FluoAvailableCubes[cubeType]= i + 1;
					}
				}
			}
			// Reads whether phase contrast and DIC hardware can be driven by software.
			api.hardware.GetPhDICSetup(ref PhEnabled, ref DICEnabled);
		}

		private void trackBarFocus_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}

		private void trackBarFocus_LocationChanged(object sender, System.EventArgs e)
		{
		}

		private void trackBarFocus_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{

		}

		private void trackBarFocus_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}

		private void trackBar1_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{

		}

		private void trackBar1_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}

		private void trackBar1_Scroll(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Runs after the button has already toggled Checked, so Checked is the new state; the
		/// parent is told first, then the button colour and hardware follow.
		/// </summary>
		private void checkBoxFluorOn_Click(object sender, System.EventArgs e)
		{
			api.NotifyParentForm(userControlClicks.conSwitchFluoLight, userControlTypes.controlSelf, checkBoxFluorOn.Checked);
			checkBoxFluorOn.BackColor = checkBoxFluorOn.Checked ? SELECTEDCOLOR : UNSELECTEDCOLOR;

			if (checkBoxFluorOn.Checked)
			{
				// Unchecking DIC and the hidden brightfield button runs their CheckedChanged
				// handlers, which save those modes' settings before fluorescence takes over.
				checkBoxDIC.Checked = false;
				checkBoxBrightfield.Checked = false;

				string msg = null;
				// The returned message is not shown here.
				api.CheckFluorInitialized(ref msg);

				// enable the fluo settings...
				SetFluorescenceOn();

				// move the phase condenser out of the way
				api.hardware.SelectCondenser(FileManager.CondenserType.Unknown);

			} 
			else
			{
				// Fluorescence values are saved before the filters are disabled and brightfield is
				// restored.
				SaveIlluminationSettings(IlluminationMode.Fluorescence, null, SaveCamera, SaveFluo);
				SetFluoFilterButtons(false);

				// if neither phase contrast nor DIC mode are enabled,
				// disable regular fluo settings...
				if(!checkBoxPC.Checked && !checkBoxDIC.Checked)
				{
					// Brightfield returns only if neither phase contrast nor DIC is on; checking
					// the hidden button afterwards lets its handler restore saved brightfield
					// settings when it was unchecked.
					SetBrightfieldOn();

					checkBoxBrightfield.Checked = true;
				}
			}
		}

		/// <summary>
		/// Switches the hardware and UI to fluorescence using the fluo fields: lamp, power,
		/// fluorescence setting, intensity, gain and shutter, then applies fluoBrightness and
		/// enables the fitted filter buttons.
		/// </summary>
		private void SetFluorescenceOn()
		{
			int gaSta = 0, gaMin = 0, gaMax = 0, gain = 0;
			api.GetGainRange(ref gaSta, ref gaMin, ref gaMax, ref gain);
			// Both fluorescence gains are raised to the minimum gain from GetGainRange before use.
			fluoCameraGain	  = fluoCameraGain	   < gaSta ? gaSta : fluoCameraGain;
			fluoSnapCameraGain= fluoSnapCameraGain < gaSta ? gaSta : fluoSnapCameraGain;
			fluorOn = true;
			toolTip1.SetToolTip(checkBoxFluorOn, "Turn Brightfield On");
			checkBoxFluorOn.Image = fluorONImage;
			api.hardware.SetLampOn(fluoLampOn ? 1 : 0);
			currentBrightnessValue = fluoBrightness;
			api.hardware.SetLampPower(fluoLampIntensity);
			api.hardware.FluorSetting(fluorOn, false);
			api.hardware.FluorSetIntensity(fluoIntensity);
			string fluoShutterStatus = null;
			// With timed exposure the shutter stays closed for live view and opens only during
			// TakeFluorSnapshot; otherwise gain is set first and the shutter opened for live
			// viewing.
			if(fluoTimedExposure)
			{
				api.hardware.FluorShutterOpen(false, ref fluoShutterStatus);
				api.SetGain(fluoCameraGain);
			} 
			else
			{
				api.SetGain(fluoCameraGain);
				api.hardware.FluorShutterOpen(true, ref fluoShutterStatus);
			}
			SetBrightness(currentBrightnessValue);
			api.NotifyParentForm(userControlClicks.conChangeBrightness, userControlTypes.controlSelf, currentBrightnessValue);

			SetFluoFilterButtons(true);
		}

		/// <summary>
		/// Returns the hardware to brightfield: fluorescence off, brightfield lamp and power,
		/// clamped gain, shutter closed, video restarted, brightfield brightness applied and the
		/// fluorescence filter moved to Unknown.
		/// </summary>
		private void SetBrightfieldOn()
		{
			int gaSta = 0, gaMin = 0, gaMax = 0, gain = 0;
			api.GetGainRange(ref gaSta, ref gaMin, ref gaMax, ref gain);
			fluorOn = false;
			toolTip1.SetToolTip(checkBoxFluorOn, "Turn Fluorescence On");
			checkBoxFluorOn.Image = fluorOFFImage;
			api.hardware.FluorSetting(false, false);
			api.hardware.SetLampOn(brightLampOn ? 1 : 0);
			api.hardware.SetLampPower(brightLampIntensity);
			api.SetGain(brightCameraGain < gaSta ? gaSta : brightCameraGain);
			string fluoShutterStatus = null;
			api.hardware.FluorShutterOpen(false, ref fluoShutterStatus);
			api.StartVideo();
			api.UpdateOverlay();
			currentBrightnessValue = brightBrightness;
			SetBrightness(currentBrightnessValue);
			api.NotifyParentForm(userControlClicks.conChangeBrightness, userControlTypes.controlSelf, currentBrightnessValue);
			api.hardware.SelectFluoFilter(FileManager.FluorescenceType.Unknown);

			SetFluoFilterButtons(false);
		}

		/// <summary>
		/// Enables or disables the six filter buttons; only cubes fitted on the turret are touched
		/// by the enable step.
		/// </summary>
		private void SetFluoFilterButtons(bool fluoOn)
		{
			SetButtonState(radioButtonFluoRed, FileManager.FluorescenceType.Red, fluoOn);
			SetButtonState(radioButtonFluoGreen, FileManager.FluorescenceType.Green, fluoOn);
			SetButtonState(radioButtonFluoBlue, FileManager.FluorescenceType.Blue, fluoOn);
			SetButtonState(radioButtonFluoTriplePass, FileManager.FluorescenceType.TriplePass, fluoOn);
			SetButtonState(radioButtonFluoOPT, FileManager.FluorescenceType.User, fluoOn);
			SetButtonState(radioButtonFluoUV, FileManager.FluorescenceType.UV, fluoOn);
		}

		/// <summary>
		/// Unchecks the button when fluorescence goes off, leaves absent cubes disabled, and
		/// toggles the bold style so the font is bold exactly when the button is enabled.
		/// </summary>
		private void SetButtonState(System.Windows.Forms.RadioButton rb, FileManager.FluorescenceType type, bool fluoOn)
		{
			if (!fluoOn && rb.Checked)
			{
				rb.Checked = false;
			}

			if (FluoAvailableCubes[(int) type] <= 0) return;
				
			rb.Enabled = fluoOn;
			
			if (rb.Font.Bold != rb.Enabled)
			{
				// XOR with Bold flips only the bold bit and keeps other style bits.
				rb.Font = new Font(rb.Font, rb.Font.Style ^ FontStyle.Bold);
			}
		}

		/// <summary>
		/// Each filter button colours itself and moves the turret to its cube when checked; being
		/// radio buttons, checking one unchecks the others, which fall back to UNSELECTEDCOLOR.
		/// </summary>
		private void radioButtonFluoRed_CheckedChanged(object sender, System.EventArgs e)
		{
			if (radioButtonFluoRed.Checked)
			{
				radioButtonFluoRed.BackColor = Color.Red;
				api.hardware.SelectFluoFilter(FileManager.FluorescenceType.Red);
			}
			else
				radioButtonFluoRed.BackColor = UNSELECTEDCOLOR;
		}

		private void radioButtonFluoGreen_CheckedChanged(object sender, System.EventArgs e)
		{
			if (radioButtonFluoGreen.Checked)
			{
				radioButtonFluoGreen.BackColor = Color.Green;
				api.hardware.SelectFluoFilter(FileManager.FluorescenceType.Green);
			}
			else
				radioButtonFluoGreen.BackColor = UNSELECTEDCOLOR;
		}

		private void radioButtonFluoBlue_CheckedChanged(object sender, System.EventArgs e)
		{
			if (radioButtonFluoBlue.Checked)
			{
				radioButtonFluoBlue.BackColor = Color.Blue;
				api.hardware.SelectFluoFilter(FileManager.FluorescenceType.Blue);
			}
			else
				radioButtonFluoBlue.BackColor = UNSELECTEDCOLOR;
		}

		private void radioButtonFluoUV_CheckedChanged(object sender, System.EventArgs e)
		{
			if (radioButtonFluoUV.Checked)
			{
				radioButtonFluoUV.BackColor = Color.Purple;
				api.hardware.SelectFluoFilter(FileManager.FluorescenceType.UV);
			}
			else
				radioButtonFluoUV.BackColor = UNSELECTEDCOLOR;
		}

		private void radioButtonFluoTriplePass_CheckedChanged(object sender, System.EventArgs e)
		{
			if (radioButtonFluoTriplePass.Checked)
			{
				radioButtonFluoTriplePass.BackColor = Color.Orange;
				api.hardware.SelectFluoFilter(FileManager.FluorescenceType.TriplePass);
			}
			else
				radioButtonFluoTriplePass.BackColor = UNSELECTEDCOLOR;
		}

		private void radioButtonFluoOPT_CheckedChanged(object sender, System.EventArgs e)
		{
			if (radioButtonFluoOPT.Checked)
			{
				radioButtonFluoOPT.BackColor = Color.Gray;
				// The OPT button maps to the User filter type.
				api.hardware.SelectFluoFilter(FileManager.FluorescenceType.User);
			}
			else
				radioButtonFluoOPT.BackColor = UNSELECTEDCOLOR;
		}

		/// <summary>
		/// Turning phase contrast on clears DIC and brightfield, stores the diffuser position for
		/// later, moves the diffuser to 0, restores saved phase settings when fluorescence is off,
		/// and selects the phase condenser.
		/// </summary>
		private void checkBoxPC_CheckedChanged(object sender, System.EventArgs e)
		{
			checkBoxPC.BackColor = checkBoxPC.Checked ? SELECTEDCOLOR : UNSELECTEDCOLOR;

			if (checkBoxPC.Checked == true) 
			{
				checkBoxDIC.Checked = false;
				checkBoxBrightfield.Checked = false;

				int diffPos = 0;
				if (api.hardware.GetDiffPosition(ref diffPos))
				{
					this.PhaseContrastSettings.SavedDiffuserPosition = diffPos;
				}
				api.MoveLampDiffuser(0, false);

				if (!checkBoxFluorOn.Checked)
				{
					RestoreIlluminationSettings(IlluminationMode.PhaseContrast, null, SaveCamera, SaveFluo);
				}

				// When the hardware cannot select the condenser, the user is asked to turn it by
				// hand.
				if (!PhEnabled || !api.hardware.SelectCondenser(FileManager.CondenserType.PhaseContrast))
				{
					string message = "Please turn the appropriate condenser into position.";
					MessageBox.Show(message, "Phase Contrast Enabled");
				}
			} 
			else 
			{
				// Turning phase contrast off puts the stored diffuser position back before saving
				// the phase settings.
				api.MoveLampDiffuser(PhaseContrastSettings.SavedDiffuserPosition, false);
				SaveIlluminationSettings(IlluminationMode.PhaseContrast, null, SaveCamera, SaveFluo);

				// With fluorescence on, the condenser is moved out; with neither fluorescence nor
				// DIC on, brightfield is checked and the brightfield condenser requested.
				if (checkBoxFluorOn.Checked)
					api.hardware.SelectCondenser(FileManager.CondenserType.Unknown);
				else if (!checkBoxFluorOn.Checked && !checkBoxDIC.Checked)
				{
					checkBoxBrightfield.Checked = true;
					if (!PhEnabled || !api.hardware.SelectCondenser(FileManager.CondenserType.Unknown))
					{
						string message = "Please turn the condenser into position A for brightfield.";
						MessageBox.Show(message, "Phase Contrast Disabled");
					}
				}
			}
		}

		/// <summary>
		/// DIC mirrors the phase-contrast handler, saving and restoring the diffuser, but also
		/// switches fluorescence off, uses the Analyzer filter position, and always ends with a
		/// reminder dialog and api.SetDicEnabled.
		/// </summary>
		private void checkBoxDIC_CheckedChanged(object sender, System.EventArgs e)
		{
			string message = "";
			checkBoxDIC.BackColor = checkBoxDIC.Checked ? SELECTEDCOLOR : UNSELECTEDCOLOR;

			if(checkBoxDIC.Checked == true)
			{
				checkBoxPC.Checked = false;
				checkBoxBrightfield.Checked = false;

				int diffPos = 0;
				// The current diffuser position is kept so turning DIC off can return to it.
				if (api.hardware.GetDiffPosition(ref diffPos))
				{
					this.DICSettings.SavedDiffuserPosition = diffPos;
				}
				api.MoveLampDiffuser(0, false);

				// Fluorescence is switched off by clearing Checked and calling the click handler
				// directly, because setting Checked alone does not run the Click logic. The handler
				// leaves brightfield alone while DIC is checked, so it is set here.
				if (checkBoxFluorOn.Checked)
				{
					checkBoxFluorOn.Checked = false;
					this.checkBoxFluorOn_Click(null, null);
					SetBrightfieldOn();
				}

				RestoreIlluminationSettings(IlluminationMode.DIC, null, SaveCamera, SaveFluo);

				bool onFluoTurret = false;
				if (DICEnabled)
				{
					// The result tells whether the analyzer sits on the fluorescence turret, which
					// decides the reminder text below.
					onFluoTurret = api.hardware.SelectFluoFilter(FileManager.FluorescenceType.Analyzer);
                    api.hardware.SelectCondenser(FileManager.CondenserType.DIC);
				}

				message = "Reminder:\n";
				message += "1. Insert DIC prism below objective(s) for proper DIC imaging.\n";
				if (onFluoTurret)
				{	
					message += "2. To visualize using DIC, you must slide the Polarizer left and into\n";
					message += "    the light path. The Polarizer is located above the condenser turret."; 
				} else
				{	
					message += "2. To visualize using DIC, you must slide the Polarizer and Analyzer\n";
					message += "    into the light path. The Polarizer is located above the condenser turret,\n";
					message += "    and the Analyzer is located beneath the fluorescence filter turret.";
				}
				MessageBox.Show(message, "Differential Interference Contrast (DIC) Enabled");
			} 
			else 
			{
				api.MoveLampDiffuser(DICSettings.SavedDiffuserPosition, false);
				SaveIlluminationSettings(IlluminationMode.DIC, null, SaveCamera, SaveFluo);
    			bool onFluoTurret = false;
				// When fluorescence or phase contrast is still on, only the analyzer is moved out;
				// otherwise brightfield is checked and, if DIC hardware is driven, filter and
				// condenser are reset.
				if (checkBoxFluorOn.Checked || checkBoxPC.Checked)
					api.hardware.SelectFluoFilter(FileManager.FluorescenceType.Unknown);
				else if (!checkBoxFluorOn.Checked && !checkBoxPC.Checked) 
				{
					checkBoxBrightfield.Checked = true;
					if (DICEnabled)
					{
						onFluoTurret = api.hardware.SelectFluoFilter(FileManager.FluorescenceType.Unknown);
						api.hardware.SelectCondenser(FileManager.CondenserType.Unknown);
					}
				}
					
				message = "Reminder:\n";
				message += "1. Remove DIC prism from below the objective(s) when not using DIC.\n";
				if (onFluoTurret) 
				{			
					message += "2. Remember to slide the Polarizer right, out of the light path, when you are finished\n";
					message += "    with DIC visualization. The Polarizer is located above the condenser turret.";
				} else
				{	
					message += "2. Remember to slide the Polarizer and Analyzer out of the light path when you\n";
					message += "    are finished with DIC visualization. The Polarizer is located above the condenser   \n";
					message += "    turret and the Analyzer is located beneath the fluorescence filter turret.";
				}
				MessageBox.Show(message, "Differential Interference Contrast (DIC) Disabled");
			}

			// The parent API learns the final DIC state on both paths.
			api.SetDicEnabled(checkBoxDIC.Checked);
		}

		/// <summary>
		/// Hidden-button handler: checking it restores brightfield settings only when no other mode
		/// is on; unchecking it saves the current brightfield values before another mode takes
		/// over.
		/// </summary>
		private void checkBoxBrightfield_CheckedChanged(object sender, System.EventArgs e)
		{
			if (checkBoxBrightfield.Checked)
			{
				if (!checkBoxFluorOn.Checked && !checkBoxPC.Checked && !checkBoxDIC.Checked)
				{
					RestoreIlluminationSettings(IlluminationMode.Brightfield, null, SaveCamera, SaveFluo);
				}
			} else
			{
				SaveIlluminationSettings(IlluminationMode.Brightfield, null, SaveCamera, SaveFluo);
			}


		}

		/// <summary>
		/// Stores the live lamp state, lamp power, diffuser position, current brightness and lens
		/// into the mode's settings; when xtim is null the mode picks the object, with brightfield
		/// as fallback.
		/// </summary>
		private void SaveIlluminationSettings(IlluminationMode im, XTIlluminationModeSettings xtim, bool savCamera, bool savFluo)
		{
			camVCDprops savProps = new camVCDprops();
			int lampOn = 1;
			int lampPower = 100;
			int diffPos = 0;
			// The hardware fills these; the initial values only stand if it leaves them unchanged.
			api.hardware.GetLampPwrOnDiff(ref lampPower, ref lampOn, ref diffPos);
			float brightness = currentBrightnessValue;

			//load the appropriate XTIlluminationModeSettings class if that class is not supplied
			if (xtim == null)
			{
				switch (im)
				{
					case IlluminationMode.Brightfield:
						xtim = BrightfieldSettings;
						break;
					case IlluminationMode.Fluorescence:
						xtim = FluorescenceSettings;
						break;
					case IlluminationMode.PhaseContrast:
						xtim = PhaseContrastSettings;
						break;
					case IlluminationMode.DIC:
						xtim = DICSettings;
						break;
					default:
						xtim = BrightfieldSettings;
						break;
				}
			}

			// The same brightness value fills both brightness arguments.
			xtim.SetIlluValues(brightness, brightness, currentLens, lampOn, lampPower, diffPos);

			// Camera values are stored only when savCamera is true.
			if (savCamera)
			{
				api.GetVideoProperties(ref savProps);
				xtim.SetCamValues(savProps.Gain, 
					savProps.Hue, 
					savProps.Saturation, 
					savProps.WhitebalBlue,
					savProps.WhitebalRed);
			}
		
		}
		/// <summary>
		/// Applies a mode's saved lamp and diffuser values, camera values when asked, and
		/// brightness rescaled from the saved lens to the current one; entries never saved are
		/// skipped.
		/// </summary>
		private void RestoreIlluminationSettings(IlluminationMode im, XTIlluminationModeSettings xtim, bool savCamera, bool savFluo)
		{
			if (xtim == null)
			{
				switch (im)
				{
					case IlluminationMode.Brightfield:
						xtim = BrightfieldSettings;
						break;
					case IlluminationMode.Fluorescence:
						xtim = FluorescenceSettings;
						break;
					case IlluminationMode.PhaseContrast:
						xtim = PhaseContrastSettings;
						break;
					case IlluminationMode.DIC:
						xtim = DICSettings;
						break;
					default:
						xtim = BrightfieldSettings;
						break;
				}
			}

			if (xtim.SavedIlluValues)
			{
				api.hardware.SetLampOn(xtim.LampOn);
				api.hardware.SetLampPower(xtim.LampIntensity);
				// Phase contrast and DIC keep the diffuser where their handlers put it, so the
				// saved diffuser position is not applied for them.
				bool fPC = (im == IlluminationMode.PhaseContrast || im == IlluminationMode.DIC);
				if (!fPC)
				{
					api.MoveLampDiffuser(xtim.SavedDiffuserPosition, false);
				}
			}
			if (xtim.SavedCamValues)
			{
				if (savCamera)
				{
					camVCDprops savProps = new camVCDprops();
					savProps.Gain = xtim.CameraGain;
					savProps.Hue = xtim.Hue;
					savProps.Saturation = xtim.Saturation;
					savProps.WhitebalBlue = xtim.WhiteBalBlue;
					savProps.WhitebalRed = xtim.WhiteBalRed;
					api.SetVideoProperties(savProps);
				}
			}
			if (xtim.SavedIlluValues)
			{
				float multiplier = 1f;
				api.hardware.GetBrightnessMultiplier((FileManager.brightnessID) xtim.Objective, 
					(FileManager.brightnessID) currentLens, ref multiplier);
				// The saved brightness is scaled by the multiplier between the saved lens and the
				// current lens, so 0.02 with a multiplier of 0.5 becomes 0.01.
				float brightnessValue = xtim.Brightness * multiplier;
				SetBrightness(brightnessValue);
				api.NotifyParentForm(userControlClicks.conChangeBrightness, 
					userControlTypes.controlSelf, brightnessValue);
			}
		}

		/// <summary>
		/// The movie button's Checked state is the recording state.
		/// </summary>
		private bool MovieInProgress()
		{
			return checkBoxMovie.Checked;
		}

		/// <summary>
		/// Checked has already toggled, so true means a start request; starting is refused during a
		/// tiled image, needs a video filename, and turns mosaic off.
		/// </summary>
		private void checkBoxMovie_Click(object sender, System.EventArgs e)
		{
			string msg;
			if (MovieInProgress())
			{
				if(TiledImageInProgress())
				{
                    msg = api.GetMessage(msgID.ObservetoolsMosaicMovieInProgErr);
					api.UpdateStatusBarLog(string.Format(msg, "Taking movie"));
					checkBoxMovie.Checked = false;
				}
				else
				{
					if (checkBoxMosaic.Checked)
					{
					    checkBoxMosaic.Checked = false;
					}
					string mySelectedPath = null;
					if (!api.files.GetNextVideoFilename(ref mySelectedPath))
					{
						api.UpdateStatusBar("Movie cancelled.");
						checkBoxMovie.Checked = false;
					}
					else
					{
						api.UpdateStatusBar("Taking movie...");
						api.NotifyParentForm(userControlClicks.conTakeMovie, userControlTypes.controlSelf, mySelectedPath);
						// Each conTakeMovie notification toggles recording, so if recording is not
						// running after the first, a second is sent; if still not running, the
						// button is unchecked and an error shown.
						if (!api.IsAviRunning())
						{
							api.NotifyParentForm(userControlClicks.conTakeMovie, userControlTypes.controlSelf, mySelectedPath); 
							//1st try turns recording ON, 2nd turns it OFF, 3rd turns it ON, etc.
							if (!api.IsAviRunning())
							{
								checkBoxMovie.Checked = false;
								MessageBox.Show(api.GetMessage(msgID.ObservetoolsMovieOpenFail));	
							}
						}
					}
				}

			} else
			{
				// A null path with conTakeMovie stops the recording.
				api.NotifyParentForm(userControlClicks.conTakeMovie, userControlTypes.controlSelf, null);
				api.UpdateStatusBar("Finished taking movie.");
			}
		}

		/// <summary>
		/// Swaps background, icon and tooltip to match recording state, including when code changes
		/// Checked.
		/// </summary>
		private void checkBoxMovie_CheckedChanged(object sender, EventArgs e)
		{
			if (MovieInProgress())
			{
				checkBoxMovie.BackgroundImage = pictureBoxSelected.Image;
				checkBoxMovie.Image = movieONImage;
				toolTip1.SetToolTip(this.checkBoxMovie, "Stop movie recording");
			} else
			{
				checkBoxMovie.BackgroundImage = pictureBoxNormal.Image;
				checkBoxMovie.Image = movieOFFImage;
				toolTip1.SetToolTip(this.checkBoxMovie, "Start movie recording");
			}
		}

		public bool MosaicEnabled()
		{
			return checkBoxMosaic.Checked;
		}
		/// <summary>
		/// Sets the in-progress flag and the button together; always returns true.
		/// </summary>
		public bool EnableMosaic(bool mosaicOn)
		{
			if(mosaicOn)
			{
				tiledImageInProgress = true;
			}
			else
			{
				tiledImageInProgress = false;
			}
			SetToolTipTI();
			checkBoxMosaic.Checked = mosaicOn;
			return true;
		}

		private bool TiledImageInProgress()
		{
			return tiledImageInProgress;
		}

		/// <summary>
		/// Checked has already toggled: during a movie it is forced off, during a tiled image it is
		/// forced back on, otherwise only the status text changes.
		/// </summary>
		private void checkBoxMosaic_Click(object sender, System.EventArgs e)
		{
			string msg;
			if(MovieInProgress())
			{
                msg = api.GetMessage(msgID.ObservetoolsTiledImageError);
				api.UpdateStatusBarLog(string.Format(msg, "Taking tiled image"));
				checkBoxMosaic.Checked = false;
				return;
			}

			if(TiledImageInProgress())
			{
				checkBoxMosaic.Checked = true;
				api.UpdateStatusBarLog("Tiled Image in progress.");
				return;
			}

			if (checkBoxMosaic.Checked)
			{
				api.UpdateStatusBarLog(api.GetMessage(msgID.ObservetoolsStartTiledImage));
			}
			else 
			{
				api.UpdateStatusBarLog("");
			}
		}

		private void checkBoxMosaic_CheckedChanged(object sender, System.EventArgs e)
		{
			// The hidden picture boxes supply the pressed and normal backgrounds.
			checkBoxMosaic.BackgroundImage = checkBoxMosaic.Checked ? pictureBoxSelected.Image : pictureBoxNormal.Image;
			SetToolTipTI();
		}

		/// <summary>
		/// Tooltip priority: in progress, then armed (checked), then idle.
		/// </summary>
		private void SetToolTipTI()
		{
			string toolTip;
			if (TiledImageInProgress())
			{
				toolTip = "Tiled Image in progress...";
			} 
			else if (checkBoxMosaic.Checked)
			{
				toolTip = api.GetMessage(msgID.ObservetoolsStartTiledImage);
			}
			else
			{
				toolTip = "Take a Tiled Image.";
			}

			toolTip1.SetToolTip(this.checkBoxMosaic, toolTip);
		}

		/// <summary>
		/// Refused during a movie or tiled image; api.snapShooting is true only while the capture
		/// runs.
		/// </summary>
		private void buttonSnapshot_Click(object sender, System.EventArgs e)
		{
			string msg;
			if(MovieInProgress())
			{
                msg = api.GetMessage(msgID.ObservetoolsTiledImageError);
				api.UpdateStatusBarLog(string.Format(msg, "Taking snapshot"));
				return;
			}
			if(TiledImageInProgress())
			{
                msg = api.GetMessage(msgID.ObservetoolsMosaicMovieInProgErr);
				api.UpdateStatusBarLog(string.Format(msg, "Taking snapshot"));
				return;
			}
			api.snapShooting=true;
			if(fluorOn && fluoTimedExposure)
			{
				TakeFluorSnapshot(ImageFormType.StatForm);
			} else
			{
				TakeVideoSnapshot(ImageFormType.StatForm);
			}
			api.snapShooting=false;
		}

		/// <summary>
		/// Asks for the next image filename, has the parent snap to it, then opens the static
		/// viewer or the AutoScan form; a cancelled filename only updates the status bar.
		/// </summary>
		private void TakeVideoSnapshot(ImageFormType imgFormType)
		{
			string mySelectedPath = "";
			if(api.files.GetNextImageFilename(api.image.ImageFileExtension,false,ref mySelectedPath))
			{
				api.NotifyParentForm(userControlClicks.conSnapImage, 
					userControlTypes.controlSelf, 
					mySelectedPath);
				if (imgFormType == ImageFormType.StatForm)
				{
					DisplayStaticImage(mySelectedPath);

				} else if (imgFormType == ImageFormType.AutoScan)
				{
					DisplayAutoScanForm(mySelectedPath);
				}
			} else
			{
				api.UpdateStatusBar("Cancelled taking snapshot");
			}
		}

		/// <summary>
		/// Takes a timed fluorescence exposure: sets snapshot gain and exposure, opens the shutter,
		/// waits out the exposure on this thread, snaps, then puts shutter, brightness, gain and
		/// diffuser back.
		/// </summary>
		private void TakeFluorSnapshot(ImageFormType imgFormType)
		{
			int originalDiffPos = 0;

			api.hardware.FluorGetSnapshotPosition();

			// With the fluorescence lamp off, the diffuser goes to position 1 for the exposure and
			// back to the recorded position at the end.
			if (!fluoLampOn)
			{
				api.MoveLampDiffuser(1, ref originalDiffPos, false);
			}
			
			string fluoShutterStatus = null;
			float brightnessValue = fluoBrightness;
			//extend exposure to compensate for decrease in brightness
			fluoExposureTime = fluoSnapBrightness > 0 ? fluoSnapBrightness : fluoBrightness * (float)Math.Pow(2.0,(fluoCameraGain-fluoSnapCameraGain)/150);
			// Exposure is capped at 15 seconds.
			fluoExposureTime = fluoExposureTime > 15 ? 15 : fluoExposureTime;
			float fluoTime = fluoExposureTime;

			// Lowering gain happens before the exposure change and raising it after, and each is
			// undone in reverse below.
			if(fluoCameraGain > fluoSnapCameraGain) // on to off
			{
				api.SetGain(fluoSnapCameraGain);
			}
			SetBrightness(fluoTime);
			api.NotifyParentForm(userControlClicks.conChangeBrightness, userControlTypes.controlSelf, fluoTime);
			if(fluoSnapCameraGain > fluoCameraGain) // off to on
			{
				api.SetGain(fluoSnapCameraGain);
			}
			// Added time for the shutter and call overhead; from here fluoExposureTime includes
			// it.
			float fluoShutterInitSeconds = 0.25f; //overhead of various Invoke methods
			fluoExposureTime += fluoShutterInitSeconds;
			//open the shutter
			api.hardware.FluorShutterOpen(true, ref fluoShutterStatus);
			
			// A progress bar appears only for waits over one second, but StopDisplayProgressBar is
			// called in every case.
			if(fluoExposureTime > 1f)
				api.StartDisplayProgressBar("Acquiring snapshot...", 1, 100, true);
			api.ClearOverlay();
			// The wait covers exposure, overhead and the live brightness: a snap exposure of 2 s
			// with live brightness 0.5 sleeps (2.25 + 0.5) * 1000 = 2750 ms, blocking this thread.
			System.Threading.Thread.Sleep((int) ((fluoExposureTime + brightnessValue) * 1000f));
			TakeVideoSnapshot(imgFormType);

			api.hardware.FluorShutterOpen(false, ref fluoShutterStatus);
			if(fluoSnapCameraGain > fluoCameraGain) // put back
			{
				api.SetGain(fluoCameraGain);
			}
			api.NotifyParentForm(userControlClicks.conChangeBrightness, userControlTypes.controlSelf, brightnessValue);
			SetBrightness(brightnessValue);
			api.StopDisplayProgressBar();
			if(fluoCameraGain > fluoSnapCameraGain) // back to on
			{
				api.SetGain(fluoCameraGain);
			}
			if (!fluoLampOn)
			{
				api.MoveLampDiffuser(originalDiffPos, false);
			}
			api.UpdateOverview();
		}

		/// <summary>
		/// Builds a snapshot window at the zoom factor minimized, shows and closes it, then opens
		/// the kept window at factor 1 at the video origin; staticImage is what UpdateControl
		/// resizes.
		/// </summary>
		public void DisplayStaticImage(string filename)
		{
			Snapshotform1 sForm = null;
			try
			{
				int x = 0;
				// y starts at 25 in case GetVideoDimensions leaves it unchanged.
				int y = 25;
				int width = 0;
				int height = 0;
				api.GetVideoDimensions(ref x, ref y, ref width, ref height);
				if (magnificationFactor <= 0)
				{
					sForm = new Snapshotform1(api, 1, filename, parentForm);
				} else
				{
					 sForm = new Snapshotform1(api, (int) magnificationFactor, filename, parentForm);
				}
				sForm.Text = "Static Image of " + filename;  
				sForm.WindowState = FormWindowState.Minimized;
				sForm.Show();
				sForm.Close();
				sForm = new Snapshotform1(api, 1, filename, parentForm);
				sForm.Text = "Static Image of " + filename;   
				sForm.Show();	
				staticImage = sForm;
				sForm.SetDesktopLocation(x, y);
			}
			catch (Exception e)
			{
				api.UpdateStatusBarLog(String.Format("Error opening static image:\n{0}.", e.Message));
			}
		}
		/// <summary>
		/// Same guards as the snapshot button, but the result opens the AutoScan form.
		/// </summary>
		public void TakeAutoScanSnapshot()
		{
			string msg;
			if(MovieInProgress())
			{
                msg = api.GetMessage(msgID.ObservetoolsTiledImageError);
				api.UpdateStatusBarLog(string.Format(msg, "Taking snapshot"));
				return;
			}
			if(TiledImageInProgress())
			{
                msg = api.GetMessage(msgID.ObservetoolsMosaicMovieInProgErr);
				api.UpdateStatusBarLog(string.Format(msg, "Taking snapshot"));
				return;
			}
			if(fluorOn && fluoTimedExposure)
			{
				TakeFluorSnapshot(ImageFormType.AutoScan);
			}
			else
			{
				TakeVideoSnapshot(ImageFormType.AutoScan);
			}
		}
		/// <summary>
		/// Needs an AutoScanXT licence and an existing image file, and opens a form only when none
		/// is already open.
		/// </summary>
		public void DisplayAutoScanForm(string filename)
		{
            if (!api.CheckLicense(FeatureID.AutoScanXT, true))
            {
                return;
            }
			if (!File.Exists(filename))
			{
				api.UpdateStatusBarLog("AutoScanXT: Missing image, might not be successfully saved.");
				return;
			}

			try
			{
				XTAutoScanForm autoscanForm;
				if (api.AutoScanOpened == false)
				{
					autoscanForm = new XTAutoScanForm(api, filename);
					autoscanForm.Owner = this.parentForm;
					autoscanForm.Show();
					autoscanForm.SetDesktopLocation(10, 0);
				}
			}
			catch(Exception e)
			{
				api.UpdateStatusBarLog(String.Format("AutoScanXT: Error opening image:\n{0}.", e.Message));
			}
		}

		/// <summary>
		/// Places the tiled AutoScan settings form 12 pixels from the bottom-right of the primary
		/// screen, so a 300 by 200 form on 1920 by 1080 goes to 1608, 868.
		/// </summary>
		public void DisplayAutoScanTiledForm()
		{
            if (!api.CheckLicense(FeatureID.AutoScanXT, true))
            {
                return;
            }
			try
			{
				if (!api.AutoScanOpened)
				{
					XTAutoScanTiledSetting autoscanForm = new XTAutoScanTiledSetting(parentForm, api);
					autoscanForm.Show();
					int y = SystemInformation.PrimaryMonitorSize.Height - autoscanForm.Height - 12;
					int x = SystemInformation.PrimaryMonitorSize.Width - autoscanForm.Width - 12;
					autoscanForm.SetDesktopLocation(x,y);
				}
			}
			catch(Exception e)
			{
				api.UpdateStatusBarLog(String.Format("AutoScanXT: Error opening image:\n{0}.", e.Message));
			}
		}

		/// <summary>
		/// Refused during a movie or tiled image; afterwards the focus label is refreshed from the
		/// hardware.
		/// </summary>
		private void buttonFocusMiddle_Click(object sender, System.EventArgs e)
		{
			string msg;
			if(MovieInProgress())
			{
                msg = api.GetMessage(msgID.ObservetoolsTiledImageError);
				api.UpdateStatusBarLog(string.Format(msg, "Autofocus"));
				return;
			}
			if(TiledImageInProgress())
			{
                msg = api.GetMessage(msgID.ObservetoolsMosaicMovieInProgErr);
				api.UpdateStatusBarLog(string.Format(msg, "Autofocus"));
				return;
			}
			api.Autofocus();
			api.hardware.GetCurrentFocusPosition(ref currentFocusValue);
			UpdateFocus(currentFocusValue);
		}

		/// <summary>
		/// One depth-of-field step in the +1 direction; on refusal the previous value is restored,
		/// since the hardware may write the ref value.
		/// </summary>
		private void IncrementFocus()
		{
			float savF = currentFocusValue;
			bool okToMove = api.hardware.MoveFocusDoF(null, 1, ref currentFocusValue, true);
			if (okToMove)
			{
				UpdateFocus(currentFocusValue);
			} 
			else
			{
				currentFocusValue = savF;
			}
		}

		private void buttonFocusTop_Click(object sender, System.EventArgs e)
		{
		}

		private void DecrementFocus()
		{
			float savF = currentFocusValue;
			bool okToMove = api.hardware.MoveFocusDoF(null, -1, ref currentFocusValue, true);
			if (okToMove)
			{
				UpdateFocus(currentFocusValue);
			} 
			else
			{
				currentFocusValue = savF;
			}
		}

		private void buttonFocusBottom_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Stops the trackball, recording its state, and aborts if that fails; then one step up
		/// (negative direction), and the timer continues toward focusMinz.
		/// </summary>
		private void buttonFocusTop_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!api.hardware.SetTrackball(false, ref savTrackballOn)) return;
			api.hardware.SetFocusInUse(true);
			// The step size is reset to one depth of field so the mouse-up check can tell a long
			// press from a single step.
			this.focusDelta = depthOfField[currentLens];
			DecrementFocus();
			focusTicker = 0;
			this.buttonTop = true;
			timerFocus.Start();
		}

		private void buttonFocusTop_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			timerFocus.Stop();
			focusTicker = 0;
			// A focusDelta above one depth of field means a continuous move began, so the drive is
			// halted; the trackball is re-enabled only if it was on before.
			if (this.focusDelta > depthOfField[currentLens])
			{
				api.hardware.HaltInstrument(hardwareType.hwFOCUS);
			}
			api.hardware.SetFocusInUse(false);
			if (savTrackballOn)
			{
				api.hardware.SetTrackball(savTrackballOn, null);
			}
			// A right-button release also opens the focus options page.
			this.DisplayOptions(e, inspectOptionPages.tabPageFocus);
		}

		private void buttonFocusBottom_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			timerFocus.Stop();
			focusTicker = 0;
			if (this.focusDelta > depthOfField[currentLens])
			{
				api.hardware.HaltInstrument(hardwareType.hwFOCUS);
			}
			api.hardware.SetFocusInUse(false);
			if (savTrackballOn)
			{
				api.hardware.SetTrackball(savTrackballOn, null);
			}
			this.DisplayOptions(e, inspectOptionPages.tabPageFocus);
		}

		private void buttonFocusBottom_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!api.hardware.SetTrackball(false, ref savTrackballOn)) return;
			api.hardware.SetFocusInUse(true);
			this.focusDelta = depthOfField[currentLens];
			IncrementFocus();
			focusTicker = 0;
			this.buttonTop = false;
			timerFocus.Start();
		}

		private void buttonBrightMiddle_Click(object sender, System.EventArgs e)
		{
			string msg;
			if(MovieInProgress())
			{
                msg = api.GetMessage(msgID.ObservetoolsTiledImageError);
				api.UpdateStatusBarLog(string.Format(msg, "Autobrightness") );
				return;
			}
			if(TiledImageInProgress())
			{
                msg = api.GetMessage(msgID.ObservetoolsMosaicMovieInProgErr);
				api.UpdateStatusBarLog(string.Format(msg, "Autobrightness"));
				return;
			}

			// The target from the settings file or SaveAutoBrightnessIndex is passed with a second
			// argument of 1.
			api.AutoBrightness(this.tgtBrightnessIndex,1);
		}

		/// <summary>
		/// Raises brightness by one tick: linear adds brightnessDelta, log mode adds
		/// brightnessDelta steps; the result is capped at brightnessMax, applied and sent to the
		/// parent.
		/// </summary>
		private void IncrementBrightness()
		{
			if(linearIncrements)
			{
				currentBrightnessValue += brightnessDelta;
			} 
			else
			{
				currentBrightnessSteps = BrightnessAbsToSteps(currentBrightnessValue) + (int) brightnessDelta;
				currentBrightnessValue = BrightnessStepsToAbs(currentBrightnessSteps);
			}
			if(currentBrightnessValue > brightnessMax)
				currentBrightnessValue = brightnessMax;
			SetBrightness(currentBrightnessValue);
			api.NotifyParentForm(userControlClicks.conChangeBrightness, userControlTypes.controlSelf, currentBrightnessValue);
		}

		private void buttonBrightTop_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Maps brightness to steps of a 1.1707 log scale starting at 0.0001: 0.01 gives log(100) /
		/// log(1.1707), about 29.2, rounded to 29; zero or below gives 1.
		/// </summary>
		int BrightnessAbsToSteps(float absVal)
		{
			if(absVal <= 0f) 
				return 1;
			return Convert.ToInt32( Math.Log(absVal*10000,1.1707) );
		}
		/// <summary>
		/// Inverse of BrightnessAbsToSteps: step 29 gives about 0.0097, and each 5 steps multiply
		/// brightness by about 2.2.
		/// </summary>
		float BrightnessStepsToAbs(int stepVal)
		{
			return (float)(0.0001*Math.Pow(1.1707, stepVal));
		}

		/// <summary>
		/// Lowers brightness by one tick; log mode never goes below step 1 (about 0.000117), and
		/// the result is floored at brightnessMin.
		/// </summary>
		private void DecrementBrightness()
		{
			if(linearIncrements)
			{
				currentBrightnessValue -= brightnessDelta;
			} else
			{
				currentBrightnessSteps = BrightnessAbsToSteps(currentBrightnessValue) - (int) brightnessDelta;
				if(currentBrightnessSteps < 1)
					currentBrightnessSteps = 1; 
				currentBrightnessValue = BrightnessStepsToAbs(currentBrightnessSteps);
			}

			if(currentBrightnessValue < brightnessMin)
				currentBrightnessValue = brightnessMin;
			SetBrightness(currentBrightnessValue);
			api.NotifyParentForm(userControlClicks.conChangeBrightness, userControlTypes.controlSelf, currentBrightnessValue);
		}

		private void buttonBrightBottom_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Mouse down only starts the timer, so the first change arrives one interval later and the
		/// Click handlers do nothing.
		/// </summary>
		private void buttonBrightTop_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			timerBrightness.Start();
			buttonTop = true;
		}

		private void buttonBrightTop_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			timerBrightness.Stop();
			this.DisplayOptions(e, inspectOptionPages.tabPageIllumination);
		}

		private void buttonBrightBottom_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			timerBrightness.Start();
			buttonTop = false;
		}

		private void buttonBrightBottom_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			timerBrightness.Stop();
			this.DisplayOptions(e, inspectOptionPages.tabPageIllumination);
		}

		/// <summary>
		/// At the default 100 ms, ticks 1 to 6 do nothing; from tick 7 the drive moves at 3 depths
		/// of field and from tick 16 at 12, so 10x (4) uses 12 then 48.
		/// </summary>
		private void timerFocus_Tick(object sender, System.EventArgs e)
		{
			focusTicker++;
			if (timerFocus.Interval * focusTicker > 1500)
			{
				focusDelta = 12 * depthOfField[currentLens];
				if (buttonTop)
				{
					api.hardware.MoveFocusEx(this.focusMinz, this.focusDelta);
				}
				else
				{
					api.hardware.MoveFocusEx(this.focusMaxz, this.focusDelta);
				}
			}
			else if (timerFocus.Interval * focusTicker > 600)
			{
				focusDelta = 3 * depthOfField[currentLens];
				if (buttonTop)
				{
					api.hardware.MoveFocusEx(this.focusMinz, this.focusDelta);
				}
				else
				{
					api.hardware.MoveFocusEx(this.focusMaxz, this.focusDelta);
				}
			}
			// The position is read back only after continuous movement has begun.
			if (timerFocus.Interval * focusTicker > 600)
			{
				api.hardware.GetCurrentFocusPosition(ref this.currentFocusValue);
				UpdateFocus(this.currentFocusValue);
			}
		}

		/// <summary>
		/// Each tick moves brightness one step in the direction set by the last brightness mouse
		/// down.
		/// </summary>
		private void timerBrightness_Tick(object sender, System.EventArgs e)
		{
			if (buttonTop)
			{
				IncrementBrightness();
			}
			else
			{
				DecrementBrightness();
			}
		}

		private void timerAutofocusTimer_Tick(object sender, System.EventArgs e)
		{

		}

		private void timerTurret_Tick(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Entering any focus button points the wheel at focus; the brightness handler below points
		/// it at brightness.
		/// </summary>
		private void buttonFocusAll_MouseEnter(object sender, System.EventArgs e)
		{
			mwControl = 1;
		}

		private void buttonBrightAll_MouseEnter(object sender, System.EventArgs e)
		{
			mwControl = 2;
		}

		/// <summary>
		/// Zero movement is ignored; otherwise focus or brightness moves by the wheel count, five
		/// times as far when events come faster than mwspeedtime.
		/// </summary>
		public void panel1_ProcMouseWheelEvent(int mwMovedby, double elapsedtime)
		{
			if (mwMovedby != 0)
			{
				if( this.mwControl==1 )//Focus in buttonTop, buttonMiddle, buttonBottom
				{
					this.IncrementFocus(mwMovedby * (elapsedtime < mwspeedtime ? 5 : 1));
				}
				else if( this.mwControl==2 )//Brightness in buttonTop, buttonMiddle, buttonBottom
				{
					this.IncrementBrightness(mwMovedby * (elapsedtime < mwspeedtime ? 5 : 1));
				}
			}
		}

		/// <summary>
		/// Wheel version of the brightness step: mult may be negative, log steps stay at 1 or
		/// above, and the result is clamped to both range ends.
		/// </summary>
		private void IncrementBrightness(int mult)
		{
			if (linearIncrements)
			{
				currentBrightnessValue += mult * brightnessDelta;
			}
			else
			{
				currentBrightnessSteps = BrightnessAbsToSteps(currentBrightnessValue) + 
					(int) (mult * brightnessDelta);
				if (currentBrightnessSteps < 1)
					currentBrightnessSteps = 1; 
				currentBrightnessValue = BrightnessStepsToAbs(currentBrightnessSteps);
			}
			if (currentBrightnessValue < brightnessMin)
				currentBrightnessValue = brightnessMin;
			else if (currentBrightnessValue > brightnessMax)
				currentBrightnessValue = brightnessMax;
			SetBrightness(currentBrightnessValue);
			api.NotifyParentForm(userControlClicks.conChangeBrightness, userControlTypes.controlSelf, currentBrightnessValue);
		}

		private void IncrementFocus(int mult)
		{
			// The sign is inverted, so a positive wheel count moves focus the same way as the top
			// focus button.
			ChangeFocus(-mult);
		}

		/// <summary>
		/// Moves focus by a number of depth-of-field steps and refreshes the label, restoring the
		/// stored value when the hardware refuses.
		/// </summary>
		public void ChangeFocus(float focusIncrement)
		{
			float savF = currentFocusValue;
			bool okToMove = api.hardware.MoveFocusDoF(null, focusIncrement, ref currentFocusValue, true);	
			if (okToMove)
			{
				UpdateFocus(currentFocusValue);
			} else
			{
				currentFocusValue = savF;
			}

		}
		/// <summary>
		/// Setting the value repositions the controls of groupBox1 at once.
		/// </summary>
		public bool Mirrored
		{
			get
			{
				return this._RTL;
			}
			set
			{
				this._RTL = value;
				this.RTLMirror();
			}
		}

		private bool _RTL=false;
		private bool firstime=true;
		private int[] icol = new int[25];

		private void RTLMirror()
		{
			int i=0;
			// Original X positions are captured once, on the first call, so later calls always
			// mirror from the designer layout; icol has 25 slots for the group's controls.
			if (firstime)
			{
				foreach(Control ct in this.groupBox1.Controls)
				{
					this.icol[i++] = ct.Location.X;
				}
				firstime=false;
			}

			int w = this._RTL ? this.groupBox1.Width : 0;      //total width of panel
			int dist = this._RTL ? -1 : 1;                     //offset from left or right side
			i=0;
			foreach(Control ct in this.groupBox1.Controls)
			{
				// Mirrored, x = width - (original x + control width): a 24-wide button at 107 in
				// the 224-wide group moves to 93; unmirrored, the original x is restored.
				int x = w + dist*(this.icol[i] +(dist>0?0:ct.Width));
				ct.Location = new System.Drawing.Point(x, ct.Location.Y);
				i++;
			}
		}

		private void magSlider1_ChangeLens(int lens)
		{
			// At the Present stage position no lens change is made: the slider snaps back and a
			// warning appears when a different slot was picked.
			if (api.GetCurrentStagePosition() == containerPosition.Present)
			{
				int mspos;
				if( GetLensPositionOnMagSlider(currentLens,out mspos) )
				{
					if( lastObjectiveValue != lens )
					{
						String msg = "Objective change is not allowed at the Present Stage position.";
						MessageBox.Show(msg, "Magnification Slider", 
							MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
					magSlider1.set_CurLens( true, mspos + 1);
				}
			} else
			{
				ProcessObjectiveSliderMove(magSlider1.get_CurLens(true));
				labelZoom.Text = ((int) api.hardware.GetCurrentObjMagnification()).ToString();
				labelZoom.Refresh();
			}
		}

		/// <summary>
		/// Zoom arrives as a percentage, so 150 gives a factor of 1.5, and a 10x objective then
		/// shows 15 in labelZoom.
		/// </summary>
		private void magSlider1_ChangeZoom(int zoom)
		{
			magnificationFactor = zoom / (float)100; //in display
			labelZoom.Text = ((int) (api.hardware.GetCurrentObjMagnification() * magnificationFactor)).ToString();
			labelZoom.Refresh();
			DoObjectiveScaling();
		}

		private void magSlider1_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.DisplayOptions(e, inspectOptionPages.tabPageMagnification);
		}

		private void checkBox15Xmag_Click(object sender, System.EventArgs e)
		{
			bool useLensMagnifier = true;
			// Puts the hardware magnifier in step with the checkbox, then applies the brightness
			// the hardware computes for the new state.
			api.hardware.LensMagnifier = (checkBox15Xmag.Checked == useLensMagnifier); 
			SetBrightness(api.hardware.GetNewBrightness());
			string msg;
			if (checkBox15Xmag.Checked)
			{
				msg = "Remember to turn the magnification knob on the instrument to 1.5X.";
			} else
			{
				msg = "Remember to turn the magnification knob on the instrument to 1X.";
			}
			labelZoom.Text = ((int) (api.hardware.GetCurrentObjMagnification() * magnificationFactor)).ToString();
			labelZoom.Refresh();
			MessageBox.Show(this, msg, "Turn Magnification Knob", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		/// <summary>
		/// Right-clicks on the control, panel or menu item open the illumination options page.
		/// </summary>
		private void UserControlObserveTools1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.DisplayOptions(e, inspectOptionPages.tabPageIllumination);
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			this.DisplayOptions(inspectOptionPages.tabPageIllumination);
		}

		private void panel1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.DisplayOptions(e, inspectOptionPages.tabPageIllumination);
		}

		/// <summary>
		/// Opens the fluorescence page when fluorescence is on, otherwise the illumination page.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			if (fluorOn)
			{
				this.DisplayOptions(inspectOptionPages.tabPageFluor);
			} else
			{
				this.DisplayOptions(inspectOptionPages.tabPageIllumination);
			}

		}

        /// <summary>
        /// Each MouseMove handler below resets the cursor to thisControlsCursor, the default arrow,
        /// over its control.
        /// </summary>
        private void magSlider1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.Cursor = this.thisControlsCursor;

		}

		private void panel1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.Cursor = this.thisControlsCursor;
		}

		private void buttonFocusTop_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.Cursor = this.thisControlsCursor;
		}

		private void buttonFocusMiddle_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.Cursor = this.thisControlsCursor;
		}

		private void buttonFocusBottom_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.Cursor = this.thisControlsCursor;
		}

		private void buttonBrightTop_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.Cursor = this.thisControlsCursor;
		}

		private void buttonBrightMiddle_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.Cursor = this.thisControlsCursor;
		}

		private void buttonBrightBottom_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.Cursor = this.thisControlsCursor;
		}

		private void button1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.Cursor = this.thisControlsCursor;
		}

		private void buttonSnapshot_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.Cursor = this.thisControlsCursor;
		}

		private void buttonTiledImage_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.Cursor = this.thisControlsCursor;
		}

		private void checkBoxMovie_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.Cursor = this.thisControlsCursor;
		}

		private void checkBoxFluorOn_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.Cursor = this.thisControlsCursor;
		}
	}
}
