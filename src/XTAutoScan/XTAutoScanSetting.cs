/*
 * Window for setting up and running an image scan that finds regions of interest. The user picks a
 * training set or builds one: files in a TrainingFiles folder under the study folder that share
 * one base name, with .pxp for pixel, .sip for texture and .ojp for morphology analysis. From here
 * the user also starts a scan or a learn step, then checks regions in the result list to harvest
 * them or copy them. Each long operation goes through the parent XTAutoScanForm with
 * ActionCallback as its completion delegate. The handler first sets _ProcessRunning, and
 * WaitForProcessToEnd pumps messages until ActionCallback clears it and stores the outcome in
 * ReturnStatus. The parent reads the entered parameters back through the Get...AnalysisSetting
 * methods, and the learn tabs are added and removed at run time.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Xml.Serialization;
using CommonTypesParms;


namespace XTAutoScan
{
	public class XTAutoScanSetting : System.Windows.Forms.Form
	{
		/// <summary>
		/// Extension of the pixel analysis file. A file with this extension is required for a scan,
		/// and its base name also names the .sip and .ojp files of the same set.
		/// </summary>
		public const string PIXEXT = ".pxp";
		/// <summary>
		/// Extension of the optional texture analysis file in a training set.
		/// </summary>
		public const string SUBEXT = ".sip";
		/// <summary>
		/// Extension of the optional morphology analysis file in a training set.
		/// </summary>
		public const string OBJEXT = ".ojp";

		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPageScan;
		private System.Windows.Forms.TabPage tabPageROIList;
		private System.Windows.Forms.TabPage tabPagePixelSetup;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox groupBoxDetection;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.GroupBox groupBoxPix2;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.TrackBar trackBarPixelStringency;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.TextBox textBoxPixelMode;
		private System.Windows.Forms.Label labelPixel32;
		private System.Windows.Forms.Label labelPixel33;
		private System.Windows.Forms.TextBox textBoxPixelProbability;
		private System.Windows.Forms.ComboBox cbxPixelClass;
		private System.Windows.Forms.ComboBox cbxPixelAlgorithm;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.TextBox textBoxPixelAreaInf;
		private System.Windows.Forms.TextBox textBoxPixelMinROI;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.GroupBox groupBoxPix1;
		private System.Windows.Forms.RadioButton rbtPixelBCK;
		private System.Windows.Forms.RadioButton rbtPixelROI;
		private System.Windows.Forms.Button buttonPixelClear;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.Button buttonScanCombine;
		private System.Windows.Forms.TextBox textBoxScanMaxROIArea;
		private System.Windows.Forms.TextBox textBoxScanMaxROI;
		private System.Windows.Forms.Label label19;
		private System.Windows.Forms.Label label20;
		private System.Windows.Forms.Label label21;
		private System.Windows.Forms.RadioButton rbtScanScreen;
		private System.Windows.Forms.RadioButton rbtScanHS;
		private System.Windows.Forms.RadioButton rbtScanMacro;
		private System.Windows.Forms.RadioButton rbtScanArea;
		private System.Windows.Forms.Button buttonScan;
		private System.Windows.Forms.Panel panel6;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label23;
		private System.Windows.Forms.Label label24;
		private System.Windows.Forms.Button buttonPixelLearn;
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.TextBox textBoxObjectTraining;
		private System.Windows.Forms.TextBox textBoxObjectMinROI;
		private System.Windows.Forms.GroupBox groupBoxObject1;
		private System.Windows.Forms.GroupBox groupBoxObject2;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label25;
		private System.Windows.Forms.Label label26;
		private System.Windows.Forms.Label label27;
		private System.Windows.Forms.Label label28;
		private System.Windows.Forms.Label label30;
		private System.Windows.Forms.RadioButton rbtObjectBCK;
		private System.Windows.Forms.RadioButton rbtObjectROI;
		private System.Windows.Forms.Button buttonObjectClear;
		private System.Windows.Forms.Button buttonObjectLearn;
		private System.Windows.Forms.TrackBar trackBarObjectStringency;
		private System.Windows.Forms.TextBox textBoxObjectMode;
		private System.Windows.Forms.ComboBox cbxObjectClass;
		private System.Windows.Forms.TabPage tabPageMorphology;
		private System.Windows.Forms.Panel panel7;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.ComboBox cbxScanTrainingFiles;
		private System.Windows.Forms.CheckedListBox checkedListBoxRegions;
		private System.Windows.Forms.Button buttonRegionsHarvest;
		private System.Windows.Forms.Button buttonScanOpenImage;
		private System.Windows.Forms.TabPage tabPageSubImage;
		private System.Windows.Forms.GroupBox groupBoxSubImage2;
		private System.Windows.Forms.GroupBox groupBoxSubImage1;
		private System.Windows.Forms.TextBox textBoxSubImageTraining;
		private System.Windows.Forms.TrackBar trackBarSubImageStringency;
		private System.Windows.Forms.TextBox textBoxSubImageMode;
		private System.Windows.Forms.ComboBox cbxSubImageClass;
		private System.Windows.Forms.TextBox textBoxSubImageSize;
		private System.Windows.Forms.TextBox textBoxSubImageMinROI;
		private System.Windows.Forms.RadioButton rbtSubImageBCK;
		private System.Windows.Forms.RadioButton rbtSubImageROI;
		private System.Windows.Forms.Button buttonSubImageClear;
		private System.Windows.Forms.Button buttonSubImageLearn;
		private System.Windows.Forms.TextBox textBoxPixTraining;
		private System.Windows.Forms.CheckBox checkBoxPixelDebug;
		private System.Windows.Forms.GroupBox groupBoxScanArea;
		private System.Windows.Forms.CheckBox checkBoxGetHoles;
		private System.Windows.Forms.CheckBox checkBoxSubImageDebug;
		private System.Windows.Forms.Label label22;
		private System.Windows.Forms.Label label29;
		private System.Windows.Forms.Label label31;
		private System.Windows.Forms.Button buttonRegionSelAll;
		private System.Windows.Forms.Button buttonRegionUnSel;
		private System.Windows.Forms.Button buttonRegionsCopyCG;
		private System.Windows.Forms.GroupBox groupBoxScanSelect;
		private System.Windows.Forms.GroupBox groupBoxScanOptions;
		/// <summary>
		/// Disabled in the designer, so the user cannot change it; CheckTrainFiles ticks it when
		/// the selected set has a .pxp file.
		/// </summary>
		private System.Windows.Forms.CheckBox checkBoxScanDoPixel;
		private System.Windows.Forms.CheckBox checkBoxScanDoSubImage;
		private System.Windows.Forms.CheckBox checkBoxScanDoObject;
		private System.Windows.Forms.CheckBox checkBoxObjectDebug;
		private System.Windows.Forms.Label labelSubImageTraining;
        private System.Windows.Forms.Label labelObjectTraining;
        private System.Windows.Forms.Panel panelScan;
        /// <summary>
        /// Hidden and disabled. It holds the "LCM Only" choice copied from the active page's radio
        /// buttons when a scan or learn starts, and LCMOnlyChecked reports it to the parent.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBoxRegionLCM;
        /// <summary>
        /// Hidden and disabled. It holds the "UV Cut" choice copied at the start of a scan or
        /// learn, and Harvest passes it to the parent.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBoxRegionUVCut;
        private System.Windows.Forms.Label labelSubImage34;
        private System.Windows.Forms.Label labelSubImage35;
        private System.Windows.Forms.TextBox textBoxObjectProbability;
        private System.Windows.Forms.Label labelObject38;
        private System.Windows.Forms.Label labelObject39;
        private System.Windows.Forms.TextBox textBoxSubImageProbability;
        private System.Windows.Forms.Label labelFormHelp;
        private System.Windows.Forms.RadioButton rbtPixelLCMOnly;
        private System.Windows.Forms.RadioButton rbtPixelUVcut;
        private System.Windows.Forms.RadioButton rbtSubImageLCMOnly;
        private System.Windows.Forms.RadioButton rbtSubImageUVcut;
        private System.Windows.Forms.RadioButton rbtObjectLCMOnly;
        private System.Windows.Forms.RadioButton rbtObjectUVcut;
        private System.Windows.Forms.RadioButton rbtScanLCMOnly;
        private System.Windows.Forms.RadioButton rbtScanUVcut;


		/// <summary>
		/// Host application interface, used to read the slide setup, log to the status bar, show
		/// help and forward the Escape key.
		/// </summary>
		protected P3API.P3api api = null;
        /// <summary>
        /// True from the moment a scan, learn or harvest is started until ActionCallback reports
        /// its end. WaitForProcessToEnd spins on it, and most handlers return early while it is
        /// set.
        /// </summary>
        private bool _ProcessRunning = false;
        /// <summary>
        /// Set by Dispose; the Get...AnalysisSetting methods then return false without reading any
        /// controls.
        /// </summary>
        private bool _DialogClosed = false;
        /// <summary>
        /// Result of the last finished operation as reported by ActionCallback; WaitForProcessToEnd
        /// only changes tabs when it is true.
        /// </summary>
        private bool ReturnStatus = false;
        /// <summary>
        /// Folder holding all training files, set once in the constructor; FillTrainingFiles does
        /// nothing while it is empty.
        /// </summary>
        private string TrainingPath = "";
        /// <summary>
        /// Base name (no extension) of the training set now in use, shared by its .pxp, .sip and
        /// .ojp files.
        /// </summary>
        private string CurrentTrainFile = "";
        private XTAutoScanForm MyParent;
        /// <summary>
        /// Tab the user last worked on; it is tabPageScan when no learning is in progress. Leaving
        /// a learn tab for the Scan tab asks for confirmation, and on refusal the selection goes
        /// back to this page.
        /// </summary>
        private TabPage LastLearningTabPage;

        /// <summary>
        /// Lets the parent see whether a scan, learn or harvest is still in progress.
        /// </summary>
        public bool ProcessRunning
        {
            get { return _ProcessRunning; }
        }

        /// <summary>
        /// Reports the LCM choice captured when the last scan or learn was started, not the live
        /// radio button.
        /// </summary>
        public bool LCMOnlyChecked
        {
            get { return checkBoxRegionLCM.Checked; }
        }

        /// <summary>
        /// Reports the "Retrieve holes?" option from the detection parameters of the Scan tab.
        /// </summary>
        public bool GetRegionHoles
        {
            get { return checkBoxGetHoles.Checked; }
        }

        /// <summary>
        /// True once the window has been disposed, so the parent can stop asking it for settings.
        /// </summary>
        public bool DialogClosed
        {
            get { return _DialogClosed; }
        }

		/// <summary>
		/// Builds the window, shows only the Scan and Regions tabs, chooses the default harvest
		/// mode and loads the list of saved training files.
		/// </summary>
		public XTAutoScanSetting(XTAutoScanForm parentForm, P3API.P3api apiP)
		{
			// Creates all controls. Every assignment below relies on them and may fire their
			// change handlers.
			InitializeComponent();
            this.FormBorderStyle = FormBorderStyle.Sizable;
			api = apiP;
            // MyParent has to be set before the radio buttons are checked below, because their
            // CheckedChanged handlers write the click type into it.
            MyParent = parentForm;
            // Setting each class combo to index 0 (Uni-Modal) runs its SelectedIndexChanged
            // handler. That handler enables the stringency slider and disables the Mode and
            // probability boxes to match.
            cbxPixelAlgorithm.SelectedIndex = 0;
            cbxPixelClass.SelectedIndex = 0;
            cbxSubImageClass.SelectedIndex = 0;
            cbxObjectClass.SelectedIndex = 0;
            LastLearningTabPage = tabPageScan;

            // The three learn tabs exist in the designer but are hidden until the user chooses
            // "<Create New>" or a pixel learn succeeds.
            tabControl1.TabPages.Remove(tabPagePixelSetup);
            tabControl1.TabPages.Remove(tabPageSubImage);
            tabControl1.TabPages.Remove(tabPageMorphology);
            tabControl1.SelectedTab = tabPageScan;
            rbtPixelROI.Checked = true;
            rbtSubImageROI.Checked = true;
            rbtObjectROI.Checked = true;
            // LCM Only is the default on every page when the host is in LCM-only mode or the slide
            // under the image is glass, but only if cap locations exist. Every other case defaults
            // to UV Cut.
            if ((api.LcmOnly || MyParent.GetSlideTypeAtImagePosition() == materialType.Glass) &&
                api.container.GetTotalCapLocations() > 0)
            {
                rbtScanLCMOnly.Checked = true;
                rbtPixelLCMOnly.Checked = true;
                rbtSubImageLCMOnly.Checked = true;
                rbtObjectLCMOnly.Checked = true;
            }
            else
            {
                rbtScanUVcut.Checked = true;
                rbtPixelUVcut.Checked = true;
                rbtSubImageUVcut.Checked = true;
                rbtObjectUVcut.Checked = true;
            }
            // The debug checkboxes are turned off and hidden, so every Get...AnalysisSetting call
            // sends a DebugFlag of 0.
            checkBoxPixelDebug.Checked = false;
            checkBoxPixelDebug.Visible = false;
            checkBoxSubImageDebug.Checked = false;
            checkBoxSubImageDebug.Visible = false;
            checkBoxObjectDebug.Checked = false;
            checkBoxObjectDebug.Visible = false;

            // Training files live under the current study folder; the folder is created on first
            // use so the file listing below cannot fail on a missing directory.
            TrainingPath = MyParent.GetStudyFolder() + "\\TrainingFiles";
            if (!Directory.Exists(TrainingPath))
            {
                Directory.CreateDirectory(TrainingPath);
            }
            // With an empty name this selects the prompt item at index 0, which fires
            // cbxScanTrainingFiles_SelectedIndexChanged and through it CheckTrainFiles.
            FillTrainingFiles("");
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed components such as the tooltip are released here, and only when called
			// from Dispose rather than a finalizer.
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			// Marks the window as gone even when disposing is false, so later setting requests
			// from the parent fail fast.
			_DialogClosed = true;
			base.Dispose( disposing );
		}

        /// <summary>
        /// Refuses to close the window while an operation is running. WaitForProcessToEnd still
        /// pumps messages and ActionCallback will touch this form later.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (_ProcessRunning)
            {
                e.Cancel = true;
                return;
            }
            base.OnClosing(e);
        }

        /// <summary>
        /// KeyPreview is on, so the form sees Escape before any focused control and hands it to the
        /// main window instead.
        /// </summary>
        private void XTAutoScanSetting_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)(int)Keys.Escape)
            {
                api.GiveKeyToMainform(Keys.Escape);
                e.Handled = true;
            }
        }

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageScan = new System.Windows.Forms.TabPage();
            this.panelScan = new System.Windows.Forms.Panel();
            this.rbtScanLCMOnly = new System.Windows.Forms.RadioButton();
            this.rbtScanUVcut = new System.Windows.Forms.RadioButton();
            this.groupBoxScanOptions = new System.Windows.Forms.GroupBox();
            this.checkBoxScanDoPixel = new System.Windows.Forms.CheckBox();
            this.checkBoxScanDoSubImage = new System.Windows.Forms.CheckBox();
            this.checkBoxScanDoObject = new System.Windows.Forms.CheckBox();
            this.groupBoxScanSelect = new System.Windows.Forms.GroupBox();
            this.cbxScanTrainingFiles = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonScanCombine = new System.Windows.Forms.Button();
            this.groupBoxDetection = new System.Windows.Forms.GroupBox();
            this.checkBoxGetHoles = new System.Windows.Forms.CheckBox();
            this.textBoxScanMaxROIArea = new System.Windows.Forms.TextBox();
            this.textBoxScanMaxROI = new System.Windows.Forms.TextBox();
            this.label19 = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.buttonScanOpenImage = new System.Windows.Forms.Button();
            this.buttonScan = new System.Windows.Forms.Button();
            this.groupBoxScanArea = new System.Windows.Forms.GroupBox();
            this.rbtScanArea = new System.Windows.Forms.RadioButton();
            this.rbtScanMacro = new System.Windows.Forms.RadioButton();
            this.rbtScanHS = new System.Windows.Forms.RadioButton();
            this.rbtScanScreen = new System.Windows.Forms.RadioButton();
            this.tabPageROIList = new System.Windows.Forms.TabPage();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel7 = new System.Windows.Forms.Panel();
            this.buttonRegionsHarvest = new System.Windows.Forms.Button();
            this.checkBoxRegionLCM = new System.Windows.Forms.CheckBox();
            this.checkBoxRegionUVCut = new System.Windows.Forms.CheckBox();
            this.buttonRegionsCopyCG = new System.Windows.Forms.Button();
            this.buttonRegionUnSel = new System.Windows.Forms.Button();
            this.buttonRegionSelAll = new System.Windows.Forms.Button();
            this.label31 = new System.Windows.Forms.Label();
            this.label29 = new System.Windows.Forms.Label();
            this.checkedListBoxRegions = new System.Windows.Forms.CheckedListBox();
            this.label22 = new System.Windows.Forms.Label();
            this.tabPagePixelSetup = new System.Windows.Forms.TabPage();
            this.panel3 = new System.Windows.Forms.Panel();
            this.rbtPixelLCMOnly = new System.Windows.Forms.RadioButton();
            this.rbtPixelUVcut = new System.Windows.Forms.RadioButton();
            this.checkBoxPixelDebug = new System.Windows.Forms.CheckBox();
            this.buttonPixelLearn = new System.Windows.Forms.Button();
            this.textBoxPixTraining = new System.Windows.Forms.TextBox();
            this.groupBoxPix2 = new System.Windows.Forms.GroupBox();
            this.textBoxPixelProbability = new System.Windows.Forms.TextBox();
            this.textBoxPixelMode = new System.Windows.Forms.TextBox();
            this.labelPixel33 = new System.Windows.Forms.Label();
            this.labelPixel32 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.trackBarPixelStringency = new System.Windows.Forms.TrackBar();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.cbxPixelClass = new System.Windows.Forms.ComboBox();
            this.cbxPixelAlgorithm = new System.Windows.Forms.ComboBox();
            this.label14 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.textBoxPixelAreaInf = new System.Windows.Forms.TextBox();
            this.textBoxPixelMinROI = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.groupBoxPix1 = new System.Windows.Forms.GroupBox();
            this.rbtPixelBCK = new System.Windows.Forms.RadioButton();
            this.rbtPixelROI = new System.Windows.Forms.RadioButton();
            this.buttonPixelClear = new System.Windows.Forms.Button();
            this.label18 = new System.Windows.Forms.Label();
            this.tabPageSubImage = new System.Windows.Forms.TabPage();
            this.panel4 = new System.Windows.Forms.Panel();
            this.panel6 = new System.Windows.Forms.Panel();
            this.rbtSubImageLCMOnly = new System.Windows.Forms.RadioButton();
            this.rbtSubImageUVcut = new System.Windows.Forms.RadioButton();
            this.checkBoxSubImageDebug = new System.Windows.Forms.CheckBox();
            this.labelSubImageTraining = new System.Windows.Forms.Label();
            this.buttonSubImageLearn = new System.Windows.Forms.Button();
            this.textBoxSubImageTraining = new System.Windows.Forms.TextBox();
            this.groupBoxSubImage2 = new System.Windows.Forms.GroupBox();
            this.textBoxSubImageMode = new System.Windows.Forms.TextBox();
            this.textBoxSubImageProbability = new System.Windows.Forms.TextBox();
            this.labelSubImage34 = new System.Windows.Forms.Label();
            this.labelSubImage35 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.trackBarSubImageStringency = new System.Windows.Forms.TrackBar();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.cbxSubImageClass = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.textBoxSubImageSize = new System.Windows.Forms.TextBox();
            this.textBoxSubImageMinROI = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.groupBoxSubImage1 = new System.Windows.Forms.GroupBox();
            this.rbtSubImageBCK = new System.Windows.Forms.RadioButton();
            this.rbtSubImageROI = new System.Windows.Forms.RadioButton();
            this.buttonSubImageClear = new System.Windows.Forms.Button();
            this.label24 = new System.Windows.Forms.Label();
            this.tabPageMorphology = new System.Windows.Forms.TabPage();
            this.panel5 = new System.Windows.Forms.Panel();
            this.rbtObjectLCMOnly = new System.Windows.Forms.RadioButton();
            this.rbtObjectUVcut = new System.Windows.Forms.RadioButton();
            this.checkBoxObjectDebug = new System.Windows.Forms.CheckBox();
            this.labelObjectTraining = new System.Windows.Forms.Label();
            this.buttonObjectLearn = new System.Windows.Forms.Button();
            this.textBoxObjectTraining = new System.Windows.Forms.TextBox();
            this.groupBoxObject2 = new System.Windows.Forms.GroupBox();
            this.textBoxObjectProbability = new System.Windows.Forms.TextBox();
            this.textBoxObjectMode = new System.Windows.Forms.TextBox();
            this.labelObject38 = new System.Windows.Forms.Label();
            this.labelObject39 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.trackBarObjectStringency = new System.Windows.Forms.TrackBar();
            this.label25 = new System.Windows.Forms.Label();
            this.label26 = new System.Windows.Forms.Label();
            this.cbxObjectClass = new System.Windows.Forms.ComboBox();
            this.label27 = new System.Windows.Forms.Label();
            this.textBoxObjectMinROI = new System.Windows.Forms.TextBox();
            this.label28 = new System.Windows.Forms.Label();
            this.groupBoxObject1 = new System.Windows.Forms.GroupBox();
            this.rbtObjectBCK = new System.Windows.Forms.RadioButton();
            this.rbtObjectROI = new System.Windows.Forms.RadioButton();
            this.buttonObjectClear = new System.Windows.Forms.Button();
            this.label30 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.labelFormHelp = new System.Windows.Forms.Label();
            this.tabControl1.SuspendLayout();
            this.tabPageScan.SuspendLayout();
            this.panelScan.SuspendLayout();
            this.groupBoxScanOptions.SuspendLayout();
            this.groupBoxScanSelect.SuspendLayout();
            this.groupBoxDetection.SuspendLayout();
            this.groupBoxScanArea.SuspendLayout();
            this.tabPageROIList.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel7.SuspendLayout();
            this.tabPagePixelSetup.SuspendLayout();
            this.panel3.SuspendLayout();
            this.groupBoxPix2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarPixelStringency)).BeginInit();
            this.groupBoxPix1.SuspendLayout();
            this.tabPageSubImage.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel6.SuspendLayout();
            this.groupBoxSubImage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSubImageStringency)).BeginInit();
            this.groupBoxSubImage1.SuspendLayout();
            this.tabPageMorphology.SuspendLayout();
            this.panel5.SuspendLayout();
            this.groupBoxObject2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarObjectStringency)).BeginInit();
            this.groupBoxObject1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPageScan);
            this.tabControl1.Controls.Add(this.tabPageROIList);
            this.tabControl1.Controls.Add(this.tabPagePixelSetup);
            this.tabControl1.Controls.Add(this.tabPageSubImage);
            this.tabControl1.Controls.Add(this.tabPageMorphology);
            this.tabControl1.Location = new System.Drawing.Point(7, 8);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(415, 433);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabPageScan
            // 
            this.tabPageScan.Controls.Add(this.panelScan);
            this.tabPageScan.Location = new System.Drawing.Point(4, 22);
            this.tabPageScan.Name = "tabPageScan";
            this.tabPageScan.Size = new System.Drawing.Size(407, 407);
            this.tabPageScan.TabIndex = 0;
            this.tabPageScan.Text = "Scan";
            this.toolTip1.SetToolTip(this.tabPageScan, "Execute autoscan, or set-up by a new analysis file.");
            this.tabPageScan.ToolTipText = "Execute autoscan, or set-up by a new analysis file.";
            // 
            // panelScan
            // 
            this.panelScan.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelScan.Controls.Add(this.rbtScanLCMOnly);
            this.panelScan.Controls.Add(this.rbtScanUVcut);
            this.panelScan.Controls.Add(this.groupBoxScanOptions);
            this.panelScan.Controls.Add(this.groupBoxScanSelect);
            this.panelScan.Controls.Add(this.groupBoxDetection);
            this.panelScan.Controls.Add(this.buttonScanOpenImage);
            this.panelScan.Controls.Add(this.buttonScan);
            this.panelScan.Controls.Add(this.groupBoxScanArea);
            this.panelScan.Location = new System.Drawing.Point(8, 7);
            this.panelScan.Name = "panelScan";
            this.panelScan.Size = new System.Drawing.Size(392, 393);
            this.panelScan.TabIndex = 0;
            // 
            // rbtScanLCMOnly
            // 
            this.rbtScanLCMOnly.Checked = true;
            this.rbtScanLCMOnly.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbtScanLCMOnly.Location = new System.Drawing.Point(228, 359);
            this.rbtScanLCMOnly.Name = "rbtScanLCMOnly";
            this.rbtScanLCMOnly.Size = new System.Drawing.Size(68, 24);
            this.rbtScanLCMOnly.TabIndex = 19;
            this.rbtScanLCMOnly.TabStop = true;
            this.rbtScanLCMOnly.Text = "LCM Only";
            // 
            // rbtScanUVcut
            // 
            this.rbtScanUVcut.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbtScanUVcut.Location = new System.Drawing.Point(228, 343);
            this.rbtScanUVcut.Name = "rbtScanUVcut";
            this.rbtScanUVcut.Size = new System.Drawing.Size(56, 24);
            this.rbtScanUVcut.TabIndex = 18;
            this.rbtScanUVcut.Text = "UV Cut";
            // 
            // groupBoxScanOptions
            // 
            this.groupBoxScanOptions.Controls.Add(this.checkBoxScanDoPixel);
            this.groupBoxScanOptions.Controls.Add(this.checkBoxScanDoSubImage);
            this.groupBoxScanOptions.Controls.Add(this.checkBoxScanDoObject);
            this.groupBoxScanOptions.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxScanOptions.Location = new System.Drawing.Point(15, 215);
            this.groupBoxScanOptions.Name = "groupBoxScanOptions";
            this.groupBoxScanOptions.Size = new System.Drawing.Size(225, 92);
            this.groupBoxScanOptions.TabIndex = 16;
            this.groupBoxScanOptions.TabStop = false;
            this.groupBoxScanOptions.Text = "Analysis Options";
            // 
            // checkBoxScanDoPixel
            // 
            this.checkBoxScanDoPixel.Enabled = false;
            this.checkBoxScanDoPixel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkBoxScanDoPixel.Location = new System.Drawing.Point(29, 16);
            this.checkBoxScanDoPixel.Name = "checkBoxScanDoPixel";
            this.checkBoxScanDoPixel.Size = new System.Drawing.Size(152, 24);
            this.checkBoxScanDoPixel.TabIndex = 17;
            this.checkBoxScanDoPixel.Text = "Run Pixel Analysis";
            // 
            // checkBoxScanDoSubImage
            // 
            this.checkBoxScanDoSubImage.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkBoxScanDoSubImage.Location = new System.Drawing.Point(29, 37);
            this.checkBoxScanDoSubImage.Name = "checkBoxScanDoSubImage";
            this.checkBoxScanDoSubImage.Size = new System.Drawing.Size(152, 24);
            this.checkBoxScanDoSubImage.TabIndex = 15;
            this.checkBoxScanDoSubImage.Text = "Run Texture Analysis";
            // 
            // checkBoxScanDoObject
            // 
            this.checkBoxScanDoObject.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkBoxScanDoObject.Location = new System.Drawing.Point(29, 58);
            this.checkBoxScanDoObject.Name = "checkBoxScanDoObject";
            this.checkBoxScanDoObject.Size = new System.Drawing.Size(152, 24);
            this.checkBoxScanDoObject.TabIndex = 16;
            this.checkBoxScanDoObject.Text = "Run Morphology Analysis";
            // 
            // groupBoxScanSelect
            // 
            this.groupBoxScanSelect.Controls.Add(this.cbxScanTrainingFiles);
            this.groupBoxScanSelect.Controls.Add(this.label1);
            this.groupBoxScanSelect.Controls.Add(this.buttonScanCombine);
            this.groupBoxScanSelect.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxScanSelect.Location = new System.Drawing.Point(15, 19);
            this.groupBoxScanSelect.Name = "groupBoxScanSelect";
            this.groupBoxScanSelect.Size = new System.Drawing.Size(360, 74);
            this.groupBoxScanSelect.TabIndex = 15;
            this.groupBoxScanSelect.TabStop = false;
            this.groupBoxScanSelect.Text = "Step 1: Select Analysis File";
            // 
            // cbxScanTrainingFiles
            // 
            this.cbxScanTrainingFiles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxScanTrainingFiles.ImeMode = System.Windows.Forms.ImeMode.On;
            this.cbxScanTrainingFiles.Location = new System.Drawing.Point(10, 38);
            this.cbxScanTrainingFiles.Name = "cbxScanTrainingFiles";
            this.cbxScanTrainingFiles.Size = new System.Drawing.Size(264, 21);
            this.cbxScanTrainingFiles.TabIndex = 1;
            this.toolTip1.SetToolTip(this.cbxScanTrainingFiles, "Select a saved analysis file, or <Create New> to create a new training file.");
            this.cbxScanTrainingFiles.SelectedIndexChanged += new System.EventHandler(this.cbxScanTrainingFiles_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label1.Location = new System.Drawing.Point(15, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(71, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Analysis File:";
            // 
            // buttonScanCombine
            // 
            this.buttonScanCombine.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonScanCombine.Location = new System.Drawing.Point(278, 37);
            this.buttonScanCombine.Name = "buttonScanCombine";
            this.buttonScanCombine.Size = new System.Drawing.Size(72, 23);
            this.buttonScanCombine.TabIndex = 8;
            this.buttonScanCombine.Text = "Combine";
            this.toolTip1.SetToolTip(this.buttonScanCombine, "Combine selected analysis files.");
            this.buttonScanCombine.Click += new System.EventHandler(this.buttonScanCombine_Click);
            // 
            // groupBoxDetection
            // 
            this.groupBoxDetection.Controls.Add(this.checkBoxGetHoles);
            this.groupBoxDetection.Controls.Add(this.textBoxScanMaxROIArea);
            this.groupBoxDetection.Controls.Add(this.textBoxScanMaxROI);
            this.groupBoxDetection.Controls.Add(this.label19);
            this.groupBoxDetection.Controls.Add(this.label20);
            this.groupBoxDetection.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxDetection.Location = new System.Drawing.Point(15, 108);
            this.groupBoxDetection.Name = "groupBoxDetection";
            this.groupBoxDetection.Size = new System.Drawing.Size(360, 87);
            this.groupBoxDetection.TabIndex = 2;
            this.groupBoxDetection.TabStop = false;
            this.groupBoxDetection.Text = "Step 2: Detection Parameters";
            // 
            // checkBoxGetHoles
            // 
            this.checkBoxGetHoles.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkBoxGetHoles.Location = new System.Drawing.Point(22, 48);
            this.checkBoxGetHoles.Name = "checkBoxGetHoles";
            this.checkBoxGetHoles.TabIndex = 11;
            this.checkBoxGetHoles.Text = "Retrieve holes?";
            // 
            // textBoxScanMaxROIArea
            // 
            this.textBoxScanMaxROIArea.Location = new System.Drawing.Point(262, 22);
            this.textBoxScanMaxROIArea.Name = "textBoxScanMaxROIArea";
            this.textBoxScanMaxROIArea.Size = new System.Drawing.Size(72, 20);
            this.textBoxScanMaxROIArea.TabIndex = 10;
            this.textBoxScanMaxROIArea.Text = "0";
            this.toolTip1.SetToolTip(this.textBoxScanMaxROIArea, "Maximum area for ROI (regions of interest).");
            // 
            // textBoxScanMaxROI
            // 
            this.textBoxScanMaxROI.Location = new System.Drawing.Point(85, 22);
            this.textBoxScanMaxROI.Name = "textBoxScanMaxROI";
            this.textBoxScanMaxROI.Size = new System.Drawing.Size(40, 20);
            this.textBoxScanMaxROI.TabIndex = 9;
            this.textBoxScanMaxROI.Text = "0";
            this.toolTip1.SetToolTip(this.textBoxScanMaxROI, "Maximum number of ROI (regions of interest).");
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label19.Location = new System.Drawing.Point(22, 24);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(58, 16);
            this.label19.TabIndex = 8;
            this.label19.Text = "Max ROIs:";
            this.toolTip1.SetToolTip(this.label19, "Maximum number of ROI (regions of interest).");
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label20.Location = new System.Drawing.Point(152, 24);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(111, 16);
            this.label20.TabIndex = 7;
            this.label20.Text = "Max ROI Area (um2):";
            this.toolTip1.SetToolTip(this.label20, "Maximum area for ROI (regions of interest).");
            // 
            // buttonScanOpenImage
            // 
            this.buttonScanOpenImage.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonScanOpenImage.Location = new System.Drawing.Point(272, 250);
            this.buttonScanOpenImage.Name = "buttonScanOpenImage";
            this.buttonScanOpenImage.Size = new System.Drawing.Size(96, 23);
            this.buttonScanOpenImage.TabIndex = 14;
            this.buttonScanOpenImage.Text = "Open Image";
            this.toolTip1.SetToolTip(this.buttonScanOpenImage, "Combine selected analysis files.");
            this.buttonScanOpenImage.Click += new System.EventHandler(this.buttonScanOpenImage_Click);
            // 
            // buttonScan
            // 
            this.buttonScan.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonScan.Location = new System.Drawing.Point(117, 350);
            this.buttonScan.Name = "buttonScan";
            this.buttonScan.Size = new System.Drawing.Size(96, 23);
            this.buttonScan.TabIndex = 13;
            this.buttonScan.Text = "Scan";
            this.toolTip1.SetToolTip(this.buttonScan, "Launch the autoscan with the selected analysis file.");
            this.buttonScan.Click += new System.EventHandler(this.buttonScan_Click);
            // 
            // groupBoxScanArea
            // 
            this.groupBoxScanArea.Controls.Add(this.rbtScanArea);
            this.groupBoxScanArea.Controls.Add(this.rbtScanMacro);
            this.groupBoxScanArea.Controls.Add(this.rbtScanHS);
            this.groupBoxScanArea.Controls.Add(this.rbtScanScreen);
            this.groupBoxScanArea.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxScanArea.Location = new System.Drawing.Point(15, 120);
            this.groupBoxScanArea.Name = "groupBoxScanArea";
            this.groupBoxScanArea.Size = new System.Drawing.Size(360, 56);
            this.groupBoxScanArea.TabIndex = 9;
            this.groupBoxScanArea.TabStop = false;
            this.groupBoxScanArea.Text = "Area";
            this.groupBoxScanArea.Visible = false;
            // 
            // rbtScanArea
            // 
            this.rbtScanArea.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbtScanArea.Location = new System.Drawing.Point(270, 24);
            this.rbtScanArea.Name = "rbtScanArea";
            this.rbtScanArea.Size = new System.Drawing.Size(64, 24);
            this.rbtScanArea.TabIndex = 3;
            this.rbtScanArea.Text = "Area";
            // 
            // rbtScanMacro
            // 
            this.rbtScanMacro.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbtScanMacro.Location = new System.Drawing.Point(184, 24);
            this.rbtScanMacro.Name = "rbtScanMacro";
            this.rbtScanMacro.Size = new System.Drawing.Size(88, 24);
            this.rbtScanMacro.TabIndex = 2;
            this.rbtScanMacro.Text = "Macro Cap";
            // 
            // rbtScanHS
            // 
            this.rbtScanHS.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbtScanHS.Location = new System.Drawing.Point(109, 24);
            this.rbtScanHS.Name = "rbtScanHS";
            this.rbtScanHS.Size = new System.Drawing.Size(64, 24);
            this.rbtScanHS.TabIndex = 1;
            this.rbtScanHS.Text = "HS Cap";
            // 
            // rbtScanScreen
            // 
            this.rbtScanScreen.Checked = true;
            this.rbtScanScreen.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbtScanScreen.Location = new System.Drawing.Point(34, 24);
            this.rbtScanScreen.Name = "rbtScanScreen";
            this.rbtScanScreen.Size = new System.Drawing.Size(64, 24);
            this.rbtScanScreen.TabIndex = 0;
            this.rbtScanScreen.TabStop = true;
            this.rbtScanScreen.Text = "Screen";
            // 
            // tabPageROIList
            // 
            this.tabPageROIList.Controls.Add(this.panel2);
            this.tabPageROIList.Location = new System.Drawing.Point(4, 22);
            this.tabPageROIList.Name = "tabPageROIList";
            this.tabPageROIList.Size = new System.Drawing.Size(407, 407);
            this.tabPageROIList.TabIndex = 1;
            this.tabPageROIList.Text = "Regions";
            this.toolTip1.SetToolTip(this.tabPageROIList, "Shows list of regions found by AutoScanXT");
            this.tabPageROIList.ToolTipText = "Shows list of regions found by AutoScanXT";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.panel7);
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(480, 408);
            this.panel2.TabIndex = 1;
            // 
            // panel7
            // 
            this.panel7.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel7.Controls.Add(this.buttonRegionsHarvest);
            this.panel7.Controls.Add(this.checkBoxRegionLCM);
            this.panel7.Controls.Add(this.checkBoxRegionUVCut);
            this.panel7.Controls.Add(this.buttonRegionsCopyCG);
            this.panel7.Controls.Add(this.buttonRegionUnSel);
            this.panel7.Controls.Add(this.buttonRegionSelAll);
            this.panel7.Controls.Add(this.label31);
            this.panel7.Controls.Add(this.label29);
            this.panel7.Controls.Add(this.checkedListBoxRegions);
            this.panel7.Controls.Add(this.label22);
            this.panel7.Location = new System.Drawing.Point(8, 7);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(392, 393);
            this.panel7.TabIndex = 0;
            // 
            // buttonRegionsHarvest
            // 
            this.buttonRegionsHarvest.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonRegionsHarvest.Location = new System.Drawing.Point(223, 354);
            this.buttonRegionsHarvest.Name = "buttonRegionsHarvest";
            this.buttonRegionsHarvest.TabIndex = 1;
            this.buttonRegionsHarvest.Text = "Harvest";
            this.buttonRegionsHarvest.Click += new System.EventHandler(this.buttonRegionsHarvest_Click);
            // 
            // checkBoxRegionLCM
            // 
            this.checkBoxRegionLCM.Checked = true;
            this.checkBoxRegionLCM.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxRegionLCM.Enabled = false;
            this.checkBoxRegionLCM.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkBoxRegionLCM.Location = new System.Drawing.Point(304, 361);
            this.checkBoxRegionLCM.Name = "checkBoxRegionLCM";
            this.checkBoxRegionLCM.Size = new System.Drawing.Size(80, 24);
            this.checkBoxRegionLCM.TabIndex = 21;
            this.checkBoxRegionLCM.Text = "LCM";
            this.checkBoxRegionLCM.Visible = false;
            // 
            // checkBoxRegionUVCut
            // 
            this.checkBoxRegionUVCut.Checked = true;
            this.checkBoxRegionUVCut.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxRegionUVCut.Enabled = false;
            this.checkBoxRegionUVCut.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkBoxRegionUVCut.Location = new System.Drawing.Point(304, 345);
            this.checkBoxRegionUVCut.Name = "checkBoxRegionUVCut";
            this.checkBoxRegionUVCut.Size = new System.Drawing.Size(64, 24);
            this.checkBoxRegionUVCut.TabIndex = 20;
            this.checkBoxRegionUVCut.Text = "UV Cut";
            this.checkBoxRegionUVCut.Visible = false;
            // 
            // buttonRegionsCopyCG
            // 
            this.buttonRegionsCopyCG.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonRegionsCopyCG.Location = new System.Drawing.Point(141, 354);
            this.buttonRegionsCopyCG.Name = "buttonRegionsCopyCG";
            this.buttonRegionsCopyCG.TabIndex = 7;
            this.buttonRegionsCopyCG.Text = "Copy Items";
            this.buttonRegionsCopyCG.Click += new System.EventHandler(this.buttonRegionsCopyCG_Click);
            // 
            // buttonRegionUnSel
            // 
            this.buttonRegionUnSel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonRegionUnSel.Location = new System.Drawing.Point(68, 354);
            this.buttonRegionUnSel.Name = "buttonRegionUnSel";
            this.buttonRegionUnSel.Size = new System.Drawing.Size(53, 23);
            this.buttonRegionUnSel.TabIndex = 6;
            this.buttonRegionUnSel.Text = "UnSelect";
            this.buttonRegionUnSel.Click += new System.EventHandler(this.buttonRegionUnSel_Click);
            // 
            // buttonRegionSelAll
            // 
            this.buttonRegionSelAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonRegionSelAll.Location = new System.Drawing.Point(9, 354);
            this.buttonRegionSelAll.Name = "buttonRegionSelAll";
            this.buttonRegionSelAll.Size = new System.Drawing.Size(53, 23);
            this.buttonRegionSelAll.TabIndex = 5;
            this.buttonRegionSelAll.Text = "Select All";
            this.buttonRegionSelAll.Click += new System.EventHandler(this.buttonRegionSelAll_Click);
            // 
            // label31
            // 
            this.label31.AutoSize = true;
            this.label31.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label31.Location = new System.Drawing.Point(162, 8);
            this.label31.Name = "label31";
            this.label31.Size = new System.Drawing.Size(26, 16);
            this.label31.TabIndex = 4;
            this.label31.Text = "Size";
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label29.Location = new System.Drawing.Point(88, 8);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(57, 16);
            this.label29.TabIndex = 3;
            this.label29.Text = "Probability";
            // 
            // checkedListBoxRegions
            // 
            this.checkedListBoxRegions.CheckOnClick = true;
            this.checkedListBoxRegions.Location = new System.Drawing.Point(8, 24);
            this.checkedListBoxRegions.Name = "checkedListBoxRegions";
            this.checkedListBoxRegions.Size = new System.Drawing.Size(376, 319);
            this.checkedListBoxRegions.TabIndex = 0;
            this.checkedListBoxRegions.SelectedIndexChanged += new System.EventHandler(this.checkedListBoxRegions_SelectedIndexChanged);
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label22.Location = new System.Drawing.Point(28, 8);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(47, 16);
            this.label22.TabIndex = 2;
            this.label22.Text = "Location";
            // 
            // tabPagePixelSetup
            // 
            this.tabPagePixelSetup.Controls.Add(this.panel3);
            this.tabPagePixelSetup.Location = new System.Drawing.Point(4, 22);
            this.tabPagePixelSetup.Name = "tabPagePixelSetup";
            this.tabPagePixelSetup.Size = new System.Drawing.Size(407, 407);
            this.tabPagePixelSetup.TabIndex = 2;
            this.tabPagePixelSetup.Text = "Pixel Analysis";
            this.toolTip1.SetToolTip(this.tabPagePixelSetup, "Set-up new analysis file for pixel analysis.");
            this.tabPagePixelSetup.ToolTipText = "Set-up new analysis file for pixel analysis.";
            // 
            // panel3
            // 
            this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel3.Controls.Add(this.rbtPixelLCMOnly);
            this.panel3.Controls.Add(this.rbtPixelUVcut);
            this.panel3.Controls.Add(this.checkBoxPixelDebug);
            this.panel3.Controls.Add(this.buttonPixelLearn);
            this.panel3.Controls.Add(this.textBoxPixTraining);
            this.panel3.Controls.Add(this.groupBoxPix2);
            this.panel3.Controls.Add(this.textBoxPixelAreaInf);
            this.panel3.Controls.Add(this.textBoxPixelMinROI);
            this.panel3.Controls.Add(this.label16);
            this.panel3.Controls.Add(this.label17);
            this.panel3.Controls.Add(this.groupBoxPix1);
            this.panel3.Controls.Add(this.label18);
            this.panel3.Location = new System.Drawing.Point(8, 7);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(392, 393);
            this.panel3.TabIndex = 1;
            // 
            // rbtPixelLCMOnly
            // 
            this.rbtPixelLCMOnly.Checked = true;
            this.rbtPixelLCMOnly.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbtPixelLCMOnly.Location = new System.Drawing.Point(224, 365);
            this.rbtPixelLCMOnly.Name = "rbtPixelLCMOnly";
            this.rbtPixelLCMOnly.Size = new System.Drawing.Size(68, 24);
            this.rbtPixelLCMOnly.TabIndex = 17;
            this.rbtPixelLCMOnly.TabStop = true;
            this.rbtPixelLCMOnly.Text = "LCM Only";
            // 
            // rbtPixelUVcut
            // 
            this.rbtPixelUVcut.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbtPixelUVcut.Location = new System.Drawing.Point(224, 347);
            this.rbtPixelUVcut.Name = "rbtPixelUVcut";
            this.rbtPixelUVcut.Size = new System.Drawing.Size(56, 24);
            this.rbtPixelUVcut.TabIndex = 16;
            this.rbtPixelUVcut.Text = "UV Cut";
            // 
            // checkBoxPixelDebug
            // 
            this.checkBoxPixelDebug.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkBoxPixelDebug.Location = new System.Drawing.Point(376, 354);
            this.checkBoxPixelDebug.Name = "checkBoxPixelDebug";
            this.checkBoxPixelDebug.Size = new System.Drawing.Size(91, 24);
            this.checkBoxPixelDebug.TabIndex = 15;
            this.checkBoxPixelDebug.Text = "Show Debug";
            this.toolTip1.SetToolTip(this.checkBoxPixelDebug, "Show the intermediate processing windows.");
            // 
            // buttonPixelLearn
            // 
            this.buttonPixelLearn.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonPixelLearn.Location = new System.Drawing.Point(132, 354);
            this.buttonPixelLearn.Name = "buttonPixelLearn";
            this.buttonPixelLearn.TabIndex = 9;
            this.buttonPixelLearn.Text = "Learn";
            this.toolTip1.SetToolTip(this.buttonPixelLearn, "Launch learn process to create the pixel analysis file.");
            this.buttonPixelLearn.Click += new System.EventHandler(this.buttonPixelLearn_Click);
            // 
            // textBoxPixTraining
            // 
            this.textBoxPixTraining.Location = new System.Drawing.Point(15, 24);
            this.textBoxPixTraining.Name = "textBoxPixTraining";
            this.textBoxPixTraining.Size = new System.Drawing.Size(352, 20);
            this.textBoxPixTraining.TabIndex = 8;
            this.textBoxPixTraining.Text = "abc.pxp";
            this.toolTip1.SetToolTip(this.textBoxPixTraining, "Enter the name of the new pixel analysis file.");
            // 
            // groupBoxPix2
            // 
            this.groupBoxPix2.Controls.Add(this.textBoxPixelProbability);
            this.groupBoxPix2.Controls.Add(this.textBoxPixelMode);
            this.groupBoxPix2.Controls.Add(this.labelPixel33);
            this.groupBoxPix2.Controls.Add(this.labelPixel32);
            this.groupBoxPix2.Controls.Add(this.label10);
            this.groupBoxPix2.Controls.Add(this.label11);
            this.groupBoxPix2.Controls.Add(this.trackBarPixelStringency);
            this.groupBoxPix2.Controls.Add(this.label12);
            this.groupBoxPix2.Controls.Add(this.label13);
            this.groupBoxPix2.Controls.Add(this.cbxPixelClass);
            this.groupBoxPix2.Controls.Add(this.cbxPixelAlgorithm);
            this.groupBoxPix2.Controls.Add(this.label14);
            this.groupBoxPix2.Controls.Add(this.label15);
            this.groupBoxPix2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxPix2.Location = new System.Drawing.Point(15, 184);
            this.groupBoxPix2.Name = "groupBoxPix2";
            this.groupBoxPix2.Size = new System.Drawing.Size(352, 156);
            this.groupBoxPix2.TabIndex = 7;
            this.groupBoxPix2.TabStop = false;
            this.groupBoxPix2.Text = "Step 2: Analysis Setting";
            // 
            // textBoxPixelProbability
            // 
            this.textBoxPixelProbability.Location = new System.Drawing.Point(295, 118);
            this.textBoxPixelProbability.MaxLength = 2;
            this.textBoxPixelProbability.Name = "textBoxPixelProbability";
            this.textBoxPixelProbability.Size = new System.Drawing.Size(34, 20);
            this.textBoxPixelProbability.TabIndex = 17;
            this.textBoxPixelProbability.Text = "50";
            this.textBoxPixelProbability.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.toolTip1.SetToolTip(this.textBoxPixelProbability, "Probability threshold for ROI detection [range 0-99].");
            this.textBoxPixelProbability.TextChanged += new System.EventHandler(this.textBoxPixelProbability_TextChanged);
            // 
            // textBoxPixelMode
            // 
            this.textBoxPixelMode.Location = new System.Drawing.Point(295, 94);
            this.textBoxPixelMode.MaxLength = 1;
            this.textBoxPixelMode.Name = "textBoxPixelMode";
            this.textBoxPixelMode.Size = new System.Drawing.Size(34, 20);
            this.textBoxPixelMode.TabIndex = 9;
            this.textBoxPixelMode.Text = "2";
            this.textBoxPixelMode.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.toolTip1.SetToolTip(this.textBoxPixelMode, "Number of color patterns for ROI and background [range 2-8].");
            this.textBoxPixelMode.TextChanged += new System.EventHandler(this.textBoxPixelMode_TextChanged);
            // 
            // labelPixel33
            // 
            this.labelPixel33.AutoSize = true;
            this.labelPixel33.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelPixel33.Location = new System.Drawing.Point(216, 120);
            this.labelPixel33.Name = "labelPixel33";
            this.labelPixel33.Size = new System.Drawing.Size(82, 16);
            this.labelPixel33.TabIndex = 16;
            this.labelPixel33.Text = "Prob.Threshold";
            this.toolTip1.SetToolTip(this.labelPixel33, "Probability threshold for ROI detection [range 0-99].");
            // 
            // labelPixel32
            // 
            this.labelPixel32.AutoSize = true;
            this.labelPixel32.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelPixel32.Location = new System.Drawing.Point(216, 96);
            this.labelPixel32.Name = "labelPixel32";
            this.labelPixel32.Size = new System.Drawing.Size(76, 16);
            this.labelPixel32.TabIndex = 15;
            this.labelPixel32.Text = "Color Patterns";
            this.toolTip1.SetToolTip(this.labelPixel32, "Number of color patterns for ROI and background [range 2-8].");
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label10.Location = new System.Drawing.Point(20, 90);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(38, 16);
            this.label10.TabIndex = 14;
            this.label10.Text = "Higher";
            this.toolTip1.SetToolTip(this.label10, "Higher stringency favors less false alarms at the cost of less detections.");
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label11.Location = new System.Drawing.Point(149, 90);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(35, 16);
            this.label11.TabIndex = 13;
            this.label11.Text = "Lower";
            this.toolTip1.SetToolTip(this.label11, "Lower stringency favors more detections but with higher false alarms.");
            // 
            // trackBarPixelStringency
            // 
            this.trackBarPixelStringency.Location = new System.Drawing.Point(25, 104);
            this.trackBarPixelStringency.Maximum = 5;
            this.trackBarPixelStringency.Minimum = -5;
            this.trackBarPixelStringency.Name = "trackBarPixelStringency";
            this.trackBarPixelStringency.Size = new System.Drawing.Size(152, 45);
            this.trackBarPixelStringency.TabIndex = 12;
            this.trackBarPixelStringency.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.toolTip1.SetToolTip(this.trackBarPixelStringency, "Stringency for ROI detection in Uni-Modal classification.");
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label12.Location = new System.Drawing.Point(72, 78);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(58, 16);
            this.label12.TabIndex = 11;
            this.label12.Text = "Stringency";
            this.toolTip1.SetToolTip(this.label12, "Stringency for ROI detection in Uni-Modal classification.");
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label13.Location = new System.Drawing.Point(259, 75);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(33, 16);
            this.label13.TabIndex = 10;
            this.label13.Text = "Mode";
            this.toolTip1.SetToolTip(this.label13, "Mode settings for Multi-Modal classification.");
            // 
            // cbxPixelClass
            // 
            this.cbxPixelClass.Items.AddRange(new object[] {
            "Uni-Modal",
            "Multi-Modal"});
            this.cbxPixelClass.Location = new System.Drawing.Point(200, 43);
            this.cbxPixelClass.Name = "cbxPixelClass";
            this.cbxPixelClass.Size = new System.Drawing.Size(128, 21);
            this.cbxPixelClass.TabIndex = 8;
            this.cbxPixelClass.Text = "cbxPixelClas";
            this.toolTip1.SetToolTip(this.cbxPixelClass, "Select the type of classification to use.");
            this.cbxPixelClass.SelectedIndexChanged += new System.EventHandler(this.cbxPixelClass_SelectedIndexChanged);
            // 
            // cbxPixelAlgorithm
            // 
            this.cbxPixelAlgorithm.Items.AddRange(new object[] {
            "Pixel Learn",
            "Pixel Learn Advanced",
            "Pixel Detect (gray scale)",
            "Pixel DetectS (convex-hull)",
            "Pixel Cell"});
            this.cbxPixelAlgorithm.Location = new System.Drawing.Point(24, 43);
            this.cbxPixelAlgorithm.Name = "cbxPixelAlgorithm";
            this.cbxPixelAlgorithm.Size = new System.Drawing.Size(164, 21);
            this.cbxPixelAlgorithm.TabIndex = 7;
            this.cbxPixelAlgorithm.Text = "cbxPixelAlgorithm";
            this.toolTip1.SetToolTip(this.cbxPixelAlgorithm, "Select the type of algorithm used for pixel analysis.");
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label14.Location = new System.Drawing.Point(80, 24);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(52, 16);
            this.label14.TabIndex = 6;
            this.label14.Text = "Algorithm";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label15.Location = new System.Drawing.Point(229, 24);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(71, 16);
            this.label15.TabIndex = 5;
            this.label15.Text = "Classification";
            // 
            // textBoxPixelAreaInf
            // 
            this.textBoxPixelAreaInf.Location = new System.Drawing.Point(232, 151);
            this.textBoxPixelAreaInf.Name = "textBoxPixelAreaInf";
            this.textBoxPixelAreaInf.Size = new System.Drawing.Size(56, 20);
            this.textBoxPixelAreaInf.TabIndex = 6;
            this.textBoxPixelAreaInf.Text = "3";
            this.textBoxPixelAreaInf.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.toolTip1.SetToolTip(this.textBoxPixelAreaInf, "Number of pixels around each clicked points that will be included in the analysis" +
        " database.");
            this.textBoxPixelAreaInf.TextChanged += new System.EventHandler(this.textBoxPixelAreaInf_TextChanged);
            // 
            // textBoxPixelMinROI
            // 
            this.textBoxPixelMinROI.Location = new System.Drawing.Point(87, 151);
            this.textBoxPixelMinROI.Name = "textBoxPixelMinROI";
            this.textBoxPixelMinROI.Size = new System.Drawing.Size(72, 20);
            this.textBoxPixelMinROI.TabIndex = 5;
            this.textBoxPixelMinROI.Text = "100";
            this.textBoxPixelMinROI.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.toolTip1.SetToolTip(this.textBoxPixelMinROI, "Minimum area for regions of interest (in micron squared).");
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label16.Location = new System.Drawing.Point(76, 132);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(105, 16);
            this.label16.TabIndex = 4;
            this.label16.Text = "Min ROI Area (um2)";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label17.Location = new System.Drawing.Point(203, 132);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(129, 16);
            this.label17.TabIndex = 3;
            this.label17.Text = "Area of Influence (pixels)";
            // 
            // groupBoxPix1
            // 
            this.groupBoxPix1.Controls.Add(this.rbtPixelBCK);
            this.groupBoxPix1.Controls.Add(this.rbtPixelROI);
            this.groupBoxPix1.Controls.Add(this.buttonPixelClear);
            this.groupBoxPix1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxPix1.Location = new System.Drawing.Point(15, 52);
            this.groupBoxPix1.Name = "groupBoxPix1";
            this.groupBoxPix1.Size = new System.Drawing.Size(352, 69);
            this.groupBoxPix1.TabIndex = 2;
            this.groupBoxPix1.TabStop = false;
            this.groupBoxPix1.Text = "Step 1: Pixel Selections";
            // 
            // rbtPixelBCK
            // 
            this.rbtPixelBCK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbtPixelBCK.Location = new System.Drawing.Point(40, 38);
            this.rbtPixelBCK.Name = "rbtPixelBCK";
            this.rbtPixelBCK.Size = new System.Drawing.Size(160, 24);
            this.rbtPixelBCK.TabIndex = 2;
            this.rbtPixelBCK.Text = "Background";
            this.toolTip1.SetToolTip(this.rbtPixelBCK, "Select this option to click on pixels belonging to background (BCK).");
            this.rbtPixelBCK.CheckedChanged += new System.EventHandler(this.rbtPixelBCK_CheckedChanged);
            // 
            // rbtPixelROI
            // 
            this.rbtPixelROI.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbtPixelROI.Location = new System.Drawing.Point(40, 19);
            this.rbtPixelROI.Name = "rbtPixelROI";
            this.rbtPixelROI.Size = new System.Drawing.Size(160, 24);
            this.rbtPixelROI.TabIndex = 1;
            this.rbtPixelROI.Text = "ROI (Region Of Interest)";
            this.toolTip1.SetToolTip(this.rbtPixelROI, "Select this option to click on pixels belonging to regions of interest.");
            this.rbtPixelROI.CheckedChanged += new System.EventHandler(this.rbtPixelROI_CheckedChanged);
            // 
            // buttonPixelClear
            // 
            this.buttonPixelClear.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonPixelClear.Location = new System.Drawing.Point(240, 27);
            this.buttonPixelClear.Name = "buttonPixelClear";
            this.buttonPixelClear.TabIndex = 0;
            this.buttonPixelClear.Text = "Clear";
            this.toolTip1.SetToolTip(this.buttonPixelClear, "Clear ROI or Background selections from image.");
            this.buttonPixelClear.Click += new System.EventHandler(this.buttonPixelClear_Click);
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label18.Location = new System.Drawing.Point(15, 8);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(97, 16);
            this.label18.TabIndex = 0;
            this.label18.Text = "New Analysis File:";
            // 
            // tabPageSubImage
            // 
            this.tabPageSubImage.Controls.Add(this.panel4);
            this.tabPageSubImage.Location = new System.Drawing.Point(4, 22);
            this.tabPageSubImage.Name = "tabPageSubImage";
            this.tabPageSubImage.Size = new System.Drawing.Size(407, 407);
            this.tabPageSubImage.TabIndex = 3;
            this.tabPageSubImage.Text = "Texture Analysis";
            this.toolTip1.SetToolTip(this.tabPageSubImage, "Set-up new analysis file for texture (sub-image) analysis.");
            this.tabPageSubImage.ToolTipText = "Set-up new analysis file for texture (sub-image) analysis.";
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.panel6);
            this.panel4.Location = new System.Drawing.Point(0, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(488, 406);
            this.panel4.TabIndex = 1;
            // 
            // panel6
            // 
            this.panel6.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel6.Controls.Add(this.rbtSubImageLCMOnly);
            this.panel6.Controls.Add(this.rbtSubImageUVcut);
            this.panel6.Controls.Add(this.checkBoxSubImageDebug);
            this.panel6.Controls.Add(this.labelSubImageTraining);
            this.panel6.Controls.Add(this.buttonSubImageLearn);
            this.panel6.Controls.Add(this.textBoxSubImageTraining);
            this.panel6.Controls.Add(this.groupBoxSubImage2);
            this.panel6.Controls.Add(this.textBoxSubImageSize);
            this.panel6.Controls.Add(this.textBoxSubImageMinROI);
            this.panel6.Controls.Add(this.label9);
            this.panel6.Controls.Add(this.label23);
            this.panel6.Controls.Add(this.groupBoxSubImage1);
            this.panel6.Controls.Add(this.label24);
            this.panel6.Location = new System.Drawing.Point(8, 7);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(392, 393);
            this.panel6.TabIndex = 2;
            // 
            // rbtSubImageLCMOnly
            // 
            this.rbtSubImageLCMOnly.Checked = true;
            this.rbtSubImageLCMOnly.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbtSubImageLCMOnly.Location = new System.Drawing.Point(224, 365);
            this.rbtSubImageLCMOnly.Name = "rbtSubImageLCMOnly";
            this.rbtSubImageLCMOnly.Size = new System.Drawing.Size(68, 24);
            this.rbtSubImageLCMOnly.TabIndex = 19;
            this.rbtSubImageLCMOnly.TabStop = true;
            this.rbtSubImageLCMOnly.Text = "LCM Only";
            // 
            // rbtSubImageUVcut
            // 
            this.rbtSubImageUVcut.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbtSubImageUVcut.Location = new System.Drawing.Point(224, 347);
            this.rbtSubImageUVcut.Name = "rbtSubImageUVcut";
            this.rbtSubImageUVcut.Size = new System.Drawing.Size(56, 24);
            this.rbtSubImageUVcut.TabIndex = 18;
            this.rbtSubImageUVcut.Text = "UV Cut";
            // 
            // checkBoxSubImageDebug
            // 
            this.checkBoxSubImageDebug.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkBoxSubImageDebug.Location = new System.Drawing.Point(376, 354);
            this.checkBoxSubImageDebug.Name = "checkBoxSubImageDebug";
            this.checkBoxSubImageDebug.Size = new System.Drawing.Size(91, 24);
            this.checkBoxSubImageDebug.TabIndex = 16;
            this.checkBoxSubImageDebug.Text = "Show Debug";
            this.toolTip1.SetToolTip(this.checkBoxSubImageDebug, "Show the intermediate processing windows.");
            // 
            // labelSubImageTraining
            // 
            this.labelSubImageTraining.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelSubImageTraining.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelSubImageTraining.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelSubImageTraining.Location = new System.Drawing.Point(15, 24);
            this.labelSubImageTraining.Name = "labelSubImageTraining";
            this.labelSubImageTraining.Size = new System.Drawing.Size(352, 20);
            this.labelSubImageTraining.TabIndex = 11;
            this.labelSubImageTraining.Text = "subimage train";
            this.labelSubImageTraining.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // buttonSubImageLearn
            // 
            this.buttonSubImageLearn.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonSubImageLearn.Location = new System.Drawing.Point(132, 354);
            this.buttonSubImageLearn.Name = "buttonSubImageLearn";
            this.buttonSubImageLearn.TabIndex = 10;
            this.buttonSubImageLearn.Text = "Learn";
            this.toolTip1.SetToolTip(this.buttonSubImageLearn, "Launch learn process to create the sub-image analysis file.");
            this.buttonSubImageLearn.Click += new System.EventHandler(this.buttonSubImageLearn_Click);
            // 
            // textBoxSubImageTraining
            // 
            this.textBoxSubImageTraining.Enabled = false;
            this.textBoxSubImageTraining.Location = new System.Drawing.Point(15, 24);
            this.textBoxSubImageTraining.Name = "textBoxSubImageTraining";
            this.textBoxSubImageTraining.Size = new System.Drawing.Size(352, 20);
            this.textBoxSubImageTraining.TabIndex = 8;
            this.textBoxSubImageTraining.Text = "abc.pxp";
            this.toolTip1.SetToolTip(this.textBoxSubImageTraining, "Name of the sub-image analysis file.");
            // 
            // groupBoxSubImage2
            // 
            this.groupBoxSubImage2.Controls.Add(this.textBoxSubImageMode);
            this.groupBoxSubImage2.Controls.Add(this.textBoxSubImageProbability);
            this.groupBoxSubImage2.Controls.Add(this.labelSubImage34);
            this.groupBoxSubImage2.Controls.Add(this.labelSubImage35);
            this.groupBoxSubImage2.Controls.Add(this.label3);
            this.groupBoxSubImage2.Controls.Add(this.label4);
            this.groupBoxSubImage2.Controls.Add(this.trackBarSubImageStringency);
            this.groupBoxSubImage2.Controls.Add(this.label5);
            this.groupBoxSubImage2.Controls.Add(this.label6);
            this.groupBoxSubImage2.Controls.Add(this.cbxSubImageClass);
            this.groupBoxSubImage2.Controls.Add(this.label8);
            this.groupBoxSubImage2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxSubImage2.Location = new System.Drawing.Point(15, 184);
            this.groupBoxSubImage2.Name = "groupBoxSubImage2";
            this.groupBoxSubImage2.Size = new System.Drawing.Size(352, 156);
            this.groupBoxSubImage2.TabIndex = 7;
            this.groupBoxSubImage2.TabStop = false;
            this.groupBoxSubImage2.Text = "Step 2: Analysis Setting";
            // 
            // textBoxSubImageMode
            // 
            this.textBoxSubImageMode.Location = new System.Drawing.Point(295, 94);
            this.textBoxSubImageMode.MaxLength = 1;
            this.textBoxSubImageMode.Name = "textBoxSubImageMode";
            this.textBoxSubImageMode.Size = new System.Drawing.Size(34, 20);
            this.textBoxSubImageMode.TabIndex = 9;
            this.textBoxSubImageMode.Text = "2";
            this.textBoxSubImageMode.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.toolTip1.SetToolTip(this.textBoxSubImageMode, "Number of color patterns for ROI and background [range 2-8].");
            this.textBoxSubImageMode.TextChanged += new System.EventHandler(this.textBoxSubImageMode_TextChanged);
            // 
            // textBoxSubImageProbability
            // 
            this.textBoxSubImageProbability.Location = new System.Drawing.Point(295, 118);
            this.textBoxSubImageProbability.MaxLength = 2;
            this.textBoxSubImageProbability.Name = "textBoxSubImageProbability";
            this.textBoxSubImageProbability.Size = new System.Drawing.Size(34, 20);
            this.textBoxSubImageProbability.TabIndex = 22;
            this.textBoxSubImageProbability.Text = "50";
            this.textBoxSubImageProbability.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.toolTip1.SetToolTip(this.textBoxSubImageProbability, "Probability threshold for ROI detection [range 0-99].");
            this.textBoxSubImageProbability.TextChanged += new System.EventHandler(this.textBoxSubImageProbability_TextChanged);
            // 
            // labelSubImage34
            // 
            this.labelSubImage34.AutoSize = true;
            this.labelSubImage34.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelSubImage34.Location = new System.Drawing.Point(216, 120);
            this.labelSubImage34.Name = "labelSubImage34";
            this.labelSubImage34.Size = new System.Drawing.Size(82, 16);
            this.labelSubImage34.TabIndex = 21;
            this.labelSubImage34.Text = "Prob.Threshold";
            this.toolTip1.SetToolTip(this.labelSubImage34, "Probability threshold for ROI detection [range 0-99].");
            // 
            // labelSubImage35
            // 
            this.labelSubImage35.AutoSize = true;
            this.labelSubImage35.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelSubImage35.Location = new System.Drawing.Point(216, 96);
            this.labelSubImage35.Name = "labelSubImage35";
            this.labelSubImage35.Size = new System.Drawing.Size(76, 16);
            this.labelSubImage35.TabIndex = 20;
            this.labelSubImage35.Text = "Color Patterns";
            this.toolTip1.SetToolTip(this.labelSubImage35, "Number of color patterns for ROI and background [range 2-8].");
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label3.Location = new System.Drawing.Point(20, 90);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(38, 16);
            this.label3.TabIndex = 14;
            this.label3.Text = "Higher";
            this.toolTip1.SetToolTip(this.label3, "Higher stringency favors less false alarms at the cost of less detections.");
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label4.Location = new System.Drawing.Point(149, 90);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(35, 16);
            this.label4.TabIndex = 13;
            this.label4.Text = "Lower";
            this.toolTip1.SetToolTip(this.label4, "Lower stringency favors more detections but with higher false alarms.");
            // 
            // trackBarSubImageStringency
            // 
            this.trackBarSubImageStringency.Location = new System.Drawing.Point(25, 104);
            this.trackBarSubImageStringency.Maximum = 5;
            this.trackBarSubImageStringency.Minimum = -5;
            this.trackBarSubImageStringency.Name = "trackBarSubImageStringency";
            this.trackBarSubImageStringency.Size = new System.Drawing.Size(152, 45);
            this.trackBarSubImageStringency.TabIndex = 12;
            this.trackBarSubImageStringency.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.toolTip1.SetToolTip(this.trackBarSubImageStringency, "Stringency for ROI detection in Uni-Modal classification.");
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label5.Location = new System.Drawing.Point(72, 78);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(58, 16);
            this.label5.TabIndex = 11;
            this.label5.Text = "Stringency";
            this.toolTip1.SetToolTip(this.label5, "Stringency for ROI detection in Uni-Modal classification.");
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label6.Location = new System.Drawing.Point(259, 75);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(33, 16);
            this.label6.TabIndex = 10;
            this.label6.Text = "Mode";
            this.toolTip1.SetToolTip(this.label6, "Mode settings for Multi-Modal classification.");
            // 
            // cbxSubImageClass
            // 
            this.cbxSubImageClass.Items.AddRange(new object[] {
            "Uni-Modal",
            "Multi-Modal"});
            this.cbxSubImageClass.Location = new System.Drawing.Point(111, 43);
            this.cbxSubImageClass.Name = "cbxSubImageClass";
            this.cbxSubImageClass.Size = new System.Drawing.Size(120, 21);
            this.cbxSubImageClass.TabIndex = 8;
            this.cbxSubImageClass.Text = "cbxSubImageClass";
            this.cbxSubImageClass.SelectedIndexChanged += new System.EventHandler(this.cbxSubImageClass_SelectedIndexChanged);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label8.Location = new System.Drawing.Point(136, 24);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(71, 16);
            this.label8.TabIndex = 5;
            this.label8.Text = "Classification";
            // 
            // textBoxSubImageSize
            // 
            this.textBoxSubImageSize.Location = new System.Drawing.Point(232, 151);
            this.textBoxSubImageSize.Name = "textBoxSubImageSize";
            this.textBoxSubImageSize.Size = new System.Drawing.Size(56, 20);
            this.textBoxSubImageSize.TabIndex = 6;
            this.textBoxSubImageSize.Text = "8";
            this.textBoxSubImageSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.toolTip1.SetToolTip(this.textBoxSubImageSize, "Size of a processing entity. Small size means higher fidelity but it is slower an" +
        "d requires finer texture.");
            // 
            // textBoxSubImageMinROI
            // 
            this.textBoxSubImageMinROI.Location = new System.Drawing.Point(87, 151);
            this.textBoxSubImageMinROI.Name = "textBoxSubImageMinROI";
            this.textBoxSubImageMinROI.Size = new System.Drawing.Size(72, 20);
            this.textBoxSubImageMinROI.TabIndex = 5;
            this.textBoxSubImageMinROI.Text = "128";
            this.textBoxSubImageMinROI.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.toolTip1.SetToolTip(this.textBoxSubImageMinROI, "Minimum area for regions of interest (in micron squared).");
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label9.Location = new System.Drawing.Point(76, 132);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(105, 16);
            this.label9.TabIndex = 4;
            this.label9.Text = "Min ROI Area (um2)";
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label23.Location = new System.Drawing.Point(224, 132);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(81, 16);
            this.label23.TabIndex = 3;
            this.label23.Text = "SubImage Size";
            // 
            // groupBoxSubImage1
            // 
            this.groupBoxSubImage1.Controls.Add(this.rbtSubImageBCK);
            this.groupBoxSubImage1.Controls.Add(this.rbtSubImageROI);
            this.groupBoxSubImage1.Controls.Add(this.buttonSubImageClear);
            this.groupBoxSubImage1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxSubImage1.Location = new System.Drawing.Point(15, 52);
            this.groupBoxSubImage1.Name = "groupBoxSubImage1";
            this.groupBoxSubImage1.Size = new System.Drawing.Size(352, 69);
            this.groupBoxSubImage1.TabIndex = 2;
            this.groupBoxSubImage1.TabStop = false;
            this.groupBoxSubImage1.Text = "Step 1: Texture Selections";
            // 
            // rbtSubImageBCK
            // 
            this.rbtSubImageBCK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbtSubImageBCK.Location = new System.Drawing.Point(40, 38);
            this.rbtSubImageBCK.Name = "rbtSubImageBCK";
            this.rbtSubImageBCK.Size = new System.Drawing.Size(160, 24);
            this.rbtSubImageBCK.TabIndex = 2;
            this.rbtSubImageBCK.Text = "Background";
            this.toolTip1.SetToolTip(this.rbtSubImageBCK, "Select this option to draw polygon for background.");
            this.rbtSubImageBCK.CheckedChanged += new System.EventHandler(this.rbtSubImageBCK_CheckedChanged);
            // 
            // rbtSubImageROI
            // 
            this.rbtSubImageROI.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbtSubImageROI.Location = new System.Drawing.Point(40, 19);
            this.rbtSubImageROI.Name = "rbtSubImageROI";
            this.rbtSubImageROI.Size = new System.Drawing.Size(160, 24);
            this.rbtSubImageROI.TabIndex = 1;
            this.rbtSubImageROI.Text = "ROI (Region Of Interest)";
            this.toolTip1.SetToolTip(this.rbtSubImageROI, "Select this option to draw polygon for regions of interest.");
            this.rbtSubImageROI.CheckedChanged += new System.EventHandler(this.rbtSubImageROI_CheckedChanged);
            // 
            // buttonSubImageClear
            // 
            this.buttonSubImageClear.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonSubImageClear.Location = new System.Drawing.Point(240, 27);
            this.buttonSubImageClear.Name = "buttonSubImageClear";
            this.buttonSubImageClear.TabIndex = 0;
            this.buttonSubImageClear.Text = "Clear";
            this.toolTip1.SetToolTip(this.buttonSubImageClear, "Clear ROI or Background polygons from image.");
            this.buttonSubImageClear.Click += new System.EventHandler(this.buttonSubImageClear_Click);
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label24.Location = new System.Drawing.Point(15, 8);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(97, 16);
            this.label24.TabIndex = 0;
            this.label24.Text = "New Analysis File:";
            // 
            // tabPageMorphology
            // 
            this.tabPageMorphology.Controls.Add(this.panel5);
            this.tabPageMorphology.Location = new System.Drawing.Point(4, 22);
            this.tabPageMorphology.Name = "tabPageMorphology";
            this.tabPageMorphology.Size = new System.Drawing.Size(407, 407);
            this.tabPageMorphology.TabIndex = 4;
            this.tabPageMorphology.Text = "Morphology Analysis";
            this.toolTip1.SetToolTip(this.tabPageMorphology, "Set-up new analysis file for object/morphology analysis.");
            this.tabPageMorphology.ToolTipText = "Set-up new analysis file for object/morphology analysis.";
            // 
            // panel5
            // 
            this.panel5.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel5.Controls.Add(this.rbtObjectLCMOnly);
            this.panel5.Controls.Add(this.rbtObjectUVcut);
            this.panel5.Controls.Add(this.checkBoxObjectDebug);
            this.panel5.Controls.Add(this.labelObjectTraining);
            this.panel5.Controls.Add(this.buttonObjectLearn);
            this.panel5.Controls.Add(this.textBoxObjectTraining);
            this.panel5.Controls.Add(this.groupBoxObject2);
            this.panel5.Controls.Add(this.textBoxObjectMinROI);
            this.panel5.Controls.Add(this.label28);
            this.panel5.Controls.Add(this.groupBoxObject1);
            this.panel5.Controls.Add(this.label30);
            this.panel5.Location = new System.Drawing.Point(8, 7);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(392, 393);
            this.panel5.TabIndex = 3;
            // 
            // rbtObjectLCMOnly
            // 
            this.rbtObjectLCMOnly.Checked = true;
            this.rbtObjectLCMOnly.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbtObjectLCMOnly.Location = new System.Drawing.Point(224, 365);
            this.rbtObjectLCMOnly.Name = "rbtObjectLCMOnly";
            this.rbtObjectLCMOnly.Size = new System.Drawing.Size(68, 24);
            this.rbtObjectLCMOnly.TabIndex = 19;
            this.rbtObjectLCMOnly.TabStop = true;
            this.rbtObjectLCMOnly.Text = "LCM Only";
            // 
            // rbtObjectUVcut
            // 
            this.rbtObjectUVcut.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbtObjectUVcut.Location = new System.Drawing.Point(224, 347);
            this.rbtObjectUVcut.Name = "rbtObjectUVcut";
            this.rbtObjectUVcut.Size = new System.Drawing.Size(56, 24);
            this.rbtObjectUVcut.TabIndex = 18;
            this.rbtObjectUVcut.Text = "UV Cut";
            // 
            // checkBoxObjectDebug
            // 
            this.checkBoxObjectDebug.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkBoxObjectDebug.Location = new System.Drawing.Point(376, 354);
            this.checkBoxObjectDebug.Name = "checkBoxObjectDebug";
            this.checkBoxObjectDebug.Size = new System.Drawing.Size(91, 24);
            this.checkBoxObjectDebug.TabIndex = 17;
            this.checkBoxObjectDebug.Text = "Show Debug";
            this.toolTip1.SetToolTip(this.checkBoxObjectDebug, "Show the intermediate processing windows.");
            // 
            // labelObjectTraining
            // 
            this.labelObjectTraining.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelObjectTraining.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelObjectTraining.Location = new System.Drawing.Point(15, 24);
            this.labelObjectTraining.Name = "labelObjectTraining";
            this.labelObjectTraining.Size = new System.Drawing.Size(352, 20);
            this.labelObjectTraining.TabIndex = 12;
            this.labelObjectTraining.Text = "objecttrain";
            this.labelObjectTraining.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // buttonObjectLearn
            // 
            this.buttonObjectLearn.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonObjectLearn.Location = new System.Drawing.Point(132, 354);
            this.buttonObjectLearn.Name = "buttonObjectLearn";
            this.buttonObjectLearn.TabIndex = 10;
            this.buttonObjectLearn.Text = "Learn";
            this.toolTip1.SetToolTip(this.buttonObjectLearn, "Launch learn process to create the object analysis file.");
            this.buttonObjectLearn.Click += new System.EventHandler(this.buttonObjectLearn_Click);
            // 
            // textBoxObjectTraining
            // 
            this.textBoxObjectTraining.Enabled = false;
            this.textBoxObjectTraining.Location = new System.Drawing.Point(15, 24);
            this.textBoxObjectTraining.Name = "textBoxObjectTraining";
            this.textBoxObjectTraining.Size = new System.Drawing.Size(352, 20);
            this.textBoxObjectTraining.TabIndex = 8;
            this.textBoxObjectTraining.Text = "abc.pxp";
            this.toolTip1.SetToolTip(this.textBoxObjectTraining, "Name of the object analysis file.");
            // 
            // groupBoxObject2
            // 
            this.groupBoxObject2.Controls.Add(this.textBoxObjectProbability);
            this.groupBoxObject2.Controls.Add(this.textBoxObjectMode);
            this.groupBoxObject2.Controls.Add(this.labelObject38);
            this.groupBoxObject2.Controls.Add(this.labelObject39);
            this.groupBoxObject2.Controls.Add(this.label7);
            this.groupBoxObject2.Controls.Add(this.label21);
            this.groupBoxObject2.Controls.Add(this.trackBarObjectStringency);
            this.groupBoxObject2.Controls.Add(this.label25);
            this.groupBoxObject2.Controls.Add(this.label26);
            this.groupBoxObject2.Controls.Add(this.cbxObjectClass);
            this.groupBoxObject2.Controls.Add(this.label27);
            this.groupBoxObject2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxObject2.Location = new System.Drawing.Point(15, 184);
            this.groupBoxObject2.Name = "groupBoxObject2";
            this.groupBoxObject2.Size = new System.Drawing.Size(352, 156);
            this.groupBoxObject2.TabIndex = 7;
            this.groupBoxObject2.TabStop = false;
            this.groupBoxObject2.Text = "Step 2: Analysis Setting";
            // 
            // textBoxObjectProbability
            // 
            this.textBoxObjectProbability.Location = new System.Drawing.Point(295, 118);
            this.textBoxObjectProbability.MaxLength = 2;
            this.textBoxObjectProbability.Name = "textBoxObjectProbability";
            this.textBoxObjectProbability.Size = new System.Drawing.Size(34, 20);
            this.textBoxObjectProbability.TabIndex = 22;
            this.textBoxObjectProbability.Text = "50";
            this.textBoxObjectProbability.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.toolTip1.SetToolTip(this.textBoxObjectProbability, "Probability threshold for ROI detection [range 0-99].");
            this.textBoxObjectProbability.TextChanged += new System.EventHandler(this.textBoxObjectProbability_TextChanged);
            // 
            // textBoxObjectMode
            // 
            this.textBoxObjectMode.Location = new System.Drawing.Point(295, 94);
            this.textBoxObjectMode.MaxLength = 1;
            this.textBoxObjectMode.Name = "textBoxObjectMode";
            this.textBoxObjectMode.Size = new System.Drawing.Size(34, 20);
            this.textBoxObjectMode.TabIndex = 9;
            this.textBoxObjectMode.Text = "2";
            this.textBoxObjectMode.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.toolTip1.SetToolTip(this.textBoxObjectMode, "Number of color patterns for ROI and background [range 2-8].");
            this.textBoxObjectMode.TextChanged += new System.EventHandler(this.textBoxObjectMode_TextChanged);
            // 
            // labelObject38
            // 
            this.labelObject38.AutoSize = true;
            this.labelObject38.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelObject38.Location = new System.Drawing.Point(216, 120);
            this.labelObject38.Name = "labelObject38";
            this.labelObject38.Size = new System.Drawing.Size(82, 16);
            this.labelObject38.TabIndex = 21;
            this.labelObject38.Text = "Prob.Threshold";
            this.toolTip1.SetToolTip(this.labelObject38, "Probability threshold for ROI detection [range 0-99].");
            // 
            // labelObject39
            // 
            this.labelObject39.AutoSize = true;
            this.labelObject39.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelObject39.Location = new System.Drawing.Point(216, 96);
            this.labelObject39.Name = "labelObject39";
            this.labelObject39.Size = new System.Drawing.Size(76, 16);
            this.labelObject39.TabIndex = 20;
            this.labelObject39.Text = "Color Patterns";
            this.toolTip1.SetToolTip(this.labelObject39, "Number of color patterns for ROI and background [range 2-8].");
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label7.Location = new System.Drawing.Point(20, 90);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(38, 16);
            this.label7.TabIndex = 14;
            this.label7.Text = "Higher";
            this.toolTip1.SetToolTip(this.label7, "Higher stringency favors less false alarms at the cost of less detections.");
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label21.Location = new System.Drawing.Point(149, 90);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(35, 16);
            this.label21.TabIndex = 13;
            this.label21.Text = "Lower";
            this.toolTip1.SetToolTip(this.label21, "Lower stringency favors more detections but with higher false alarms.");
            // 
            // trackBarObjectStringency
            // 
            this.trackBarObjectStringency.Location = new System.Drawing.Point(25, 104);
            this.trackBarObjectStringency.Maximum = 5;
            this.trackBarObjectStringency.Minimum = -5;
            this.trackBarObjectStringency.Name = "trackBarObjectStringency";
            this.trackBarObjectStringency.Size = new System.Drawing.Size(152, 45);
            this.trackBarObjectStringency.TabIndex = 12;
            this.trackBarObjectStringency.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.toolTip1.SetToolTip(this.trackBarObjectStringency, "Stringency for ROI detection in Uni-Modal classification.");
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label25.Location = new System.Drawing.Point(72, 78);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(58, 16);
            this.label25.TabIndex = 11;
            this.label25.Text = "Stringency";
            this.toolTip1.SetToolTip(this.label25, "Stringency for ROI detection in Uni-Modal classification.");
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label26.Location = new System.Drawing.Point(259, 75);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(33, 16);
            this.label26.TabIndex = 10;
            this.label26.Text = "Mode";
            this.toolTip1.SetToolTip(this.label26, "Mode settings for Multi-Modal classification.");
            // 
            // cbxObjectClass
            // 
            this.cbxObjectClass.Items.AddRange(new object[] {
            "Uni-Modal",
            "Multi-Modal"});
            this.cbxObjectClass.Location = new System.Drawing.Point(111, 43);
            this.cbxObjectClass.Name = "cbxObjectClass";
            this.cbxObjectClass.Size = new System.Drawing.Size(120, 21);
            this.cbxObjectClass.TabIndex = 8;
            this.cbxObjectClass.Text = "cbxObjectClass";
            this.cbxObjectClass.SelectedIndexChanged += new System.EventHandler(this.cbxObjectClass_SelectedIndexChanged);
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label27.Location = new System.Drawing.Point(136, 24);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(71, 16);
            this.label27.TabIndex = 5;
            this.label27.Text = "Classification";
            // 
            // textBoxObjectMinROI
            // 
            this.textBoxObjectMinROI.Location = new System.Drawing.Point(155, 151);
            this.textBoxObjectMinROI.Name = "textBoxObjectMinROI";
            this.textBoxObjectMinROI.Size = new System.Drawing.Size(72, 20);
            this.textBoxObjectMinROI.TabIndex = 5;
            this.textBoxObjectMinROI.Text = "100";
            this.textBoxObjectMinROI.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.toolTip1.SetToolTip(this.textBoxObjectMinROI, "Minimum area for regions of interest (in micron squared).");
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label28.Location = new System.Drawing.Point(144, 132);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(105, 16);
            this.label28.TabIndex = 4;
            this.label28.Text = "Min ROI Area (um2)";
            // 
            // groupBoxObject1
            // 
            this.groupBoxObject1.Controls.Add(this.rbtObjectBCK);
            this.groupBoxObject1.Controls.Add(this.rbtObjectROI);
            this.groupBoxObject1.Controls.Add(this.buttonObjectClear);
            this.groupBoxObject1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxObject1.Location = new System.Drawing.Point(15, 52);
            this.groupBoxObject1.Name = "groupBoxObject1";
            this.groupBoxObject1.Size = new System.Drawing.Size(352, 69);
            this.groupBoxObject1.TabIndex = 2;
            this.groupBoxObject1.TabStop = false;
            this.groupBoxObject1.Text = "Step 1:  Morphology Selections";
            // 
            // rbtObjectBCK
            // 
            this.rbtObjectBCK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbtObjectBCK.Location = new System.Drawing.Point(40, 38);
            this.rbtObjectBCK.Name = "rbtObjectBCK";
            this.rbtObjectBCK.Size = new System.Drawing.Size(160, 24);
            this.rbtObjectBCK.TabIndex = 2;
            this.rbtObjectBCK.Text = "Background";
            this.toolTip1.SetToolTip(this.rbtObjectBCK, "Select this option to click shapes of objects that belong to background.");
            this.rbtObjectBCK.CheckedChanged += new System.EventHandler(this.rbtObjectBCK_CheckedChanged);
            // 
            // rbtObjectROI
            // 
            this.rbtObjectROI.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbtObjectROI.Location = new System.Drawing.Point(40, 19);
            this.rbtObjectROI.Name = "rbtObjectROI";
            this.rbtObjectROI.Size = new System.Drawing.Size(160, 24);
            this.rbtObjectROI.TabIndex = 1;
            this.rbtObjectROI.Text = "ROI (Region Of Interest)";
            this.toolTip1.SetToolTip(this.rbtObjectROI, "Select this option to click shapes of objects that belong to regions of interest.");
            this.rbtObjectROI.CheckedChanged += new System.EventHandler(this.rbtObjectROI_CheckedChanged);
            // 
            // buttonObjectClear
            // 
            this.buttonObjectClear.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonObjectClear.Location = new System.Drawing.Point(240, 27);
            this.buttonObjectClear.Name = "buttonObjectClear";
            this.buttonObjectClear.TabIndex = 0;
            this.buttonObjectClear.Text = "Clear";
            this.toolTip1.SetToolTip(this.buttonObjectClear, "Unselect ROI or Background selections from image.");
            this.buttonObjectClear.Click += new System.EventHandler(this.buttonObjectClear_Click);
            // 
            // label30
            // 
            this.label30.AutoSize = true;
            this.label30.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label30.Location = new System.Drawing.Point(15, 8);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(97, 16);
            this.label30.TabIndex = 0;
            this.label30.Text = "New Analysis File:";
            // 
            // labelFormHelp
            // 
            this.labelFormHelp.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelFormHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelFormHelp.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelFormHelp.Location = new System.Drawing.Point(393, 39);
            this.labelFormHelp.Name = "labelFormHelp";
            this.labelFormHelp.Size = new System.Drawing.Size(15, 21);
            this.labelFormHelp.TabIndex = 18;
            this.labelFormHelp.Text = "?";
            this.toolTip1.SetToolTip(this.labelFormHelp, "Display help on the current page.");
            this.labelFormHelp.Click += new System.EventHandler(this.labelFormHelp_Click);
            // 
            // XTAutoScanSetting
            // 
            this.AutoScale = false;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(426, 445);
            this.Controls.Add(this.labelFormHelp);
            this.Controls.Add(this.tabControl1);
            this.KeyPreview = true;
            this.Name = "XTAutoScanSetting";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "AutoScanXT Settings";
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.XTAutoScanSetting_KeyPress);
            this.tabControl1.ResumeLayout(false);
            this.tabPageScan.ResumeLayout(false);
            this.panelScan.ResumeLayout(false);
            this.groupBoxScanOptions.ResumeLayout(false);
            this.groupBoxScanSelect.ResumeLayout(false);
            this.groupBoxDetection.ResumeLayout(false);
            this.groupBoxScanArea.ResumeLayout(false);
            this.tabPageROIList.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel7.ResumeLayout(false);
            this.tabPagePixelSetup.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.groupBoxPix2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.trackBarPixelStringency)).EndInit();
            this.groupBoxPix1.ResumeLayout(false);
            this.tabPageSubImage.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.groupBoxSubImage2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSubImageStringency)).EndInit();
            this.groupBoxSubImage1.ResumeLayout(false);
            this.tabPageMorphology.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.groupBoxObject2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.trackBarObjectStringency)).EndInit();
            this.groupBoxObject1.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Completion delegate given to the parent for every scan, learn and harvest. A positive
        /// param1 means success, so 1 gives true and 0 or -1 give false.
        /// </summary>
        public void ActionCallback(callbackAction action, float param1, float param2)
		{
			// Lets pending window messages run before the state changes.
			Application.DoEvents();
			bool	TrueResult = (param1 > 0);

			// Both end actions take the same path; the switch does not change the outcome.
			switch (action)
			{
				case callbackAction.AutoScanEnd:
					break;
				
				case callbackAction.AutoScanEndWithError:
					break;
			}
            ReturnStatus = TrueResult;
			// Clearing the flag is what releases the wait loop in WaitForProcessToEnd.
			SetProcessRunning(false);
		}

        /// <summary>
        /// Blocks the calling handler with a wait cursor until ActionCallback clears
        /// _ProcessRunning. On success it moves the user to the Regions tab, and asTrain decides
        /// which learn tabs appear.
        /// </summary>
        private void WaitForProcessToEnd(AutoScanSetPage asTrain)
		{
			
			Cursor	prevCursor = this.Cursor;
			this.Cursor = Cursors.WaitCursor;
			// Messages keep being pumped here, so other buttons stay clickable during the wait;
			// each of them checks _ProcessRunning itself.
			while (_ProcessRunning)
			{
				Thread.Sleep(50);
				Application.DoEvents();
			}
            if (ReturnStatus)
            {
                try
                {
                    switch (asTrain)
                    {
                        // After a successful pixel learn, the texture and morphology tabs are
                        // added (once each, checked with TabPageFound) so the user can go on to
                        // those steps.
                        case AutoScanSetPage.PixelTrain:
                            // Changing the tab runs tabControl1_SelectedIndexChanged, which tells
                            // the parent that the Regions page is now current.
                            tabControl1.SelectedTab = tabPageROIList;
                            if (!TabPageFound(tabPageSubImage))
                            {
                                tabControl1.TabPages.Add(tabPageSubImage);
                            }
                            if (!TabPageFound(tabPageMorphology))
                            {
                                tabControl1.TabPages.Add(tabPageMorphology);
                            }
                            break;

                        case AutoScanSetPage.SubImageTrain:
                            tabControl1.SelectedTab = tabPageROIList;
                            break;

                        case AutoScanSetPage.ObjectTrain:
                            tabControl1.SelectedTab = tabPageROIList;
                            break;

                        case AutoScanSetPage.Scan:
                            tabControl1.SelectedTab = tabPageROIList;
                            break;
                    }
                }
			    catch (Exception	exc)
			    {
				    // A failure while changing tabs is only logged to the host status bar; the
				    // cursor is still restored below.
				    api.UpdateStatusBarLog("AutoScanXT ProcessEnd Error: " + exc.Message, null, null, null);
			    }
            }
			this.Cursor = prevCursor;
		}
		
		/// <summary>
		/// Splits filePath at every character of delimStr and returns the piece count. String.Split
		/// always yields at least one piece, so the count is 1 or more; "a.b.pxp" with "." gives 3
		/// pieces.
		/// </summary>
		private int SplitFilename(string filePath, string delimStr, out string[] splitNames)
		{
			splitNames = null;
			char[]	delimTable = delimStr.ToCharArray();
			splitNames = filePath.Split(delimTable);
			return splitNames.Length;
		}

        /// <summary>
        /// Single place where the busy flag changes; it is set before a long call starts and
        /// cleared by ActionCallback or by an early exit.
        /// </summary>
        private void SetProcessRunning(bool newState)
        {
            _ProcessRunning = newState;
        }

        /// <summary>
        /// Shows step-by-step help for the tab now selected, in a non-fading dialog from the host.
        /// </summary>
        private void labelFormHelp_Click(object sender, EventArgs e)
        {
            // Default position, size and text. The pixel, texture and morphology pages keep the
            // 325 by 275 size, and the morphology page also keeps the default caption.
            Point		helpP = new Point(18, 18);
            Size		helpS = new Size(325, 275);
            string		caption = "AutoScanXT Settings";
            string		msg = "Message text for settings pages";

            if (tabControl1.SelectedTab == tabPageScan)		// scan page
            {
                helpS = new Size(325, 330);
                caption = "AutoScanXT Settings: Scan page";
                msg = "Steps for setting up to run autoscan analysis:";
                msg += "\n\nStep 1: Select the analysis file to be used.";
                msg += "\nIf the selected analysis file has been setup for Texture and/or Morphology ";
                msg += "analysis, you will have the option to skip those analysis in the ";
                msg += "Analysis Options section. Pixel analysis is mandatory. ";
                msg += "\n<Create New> You may go into the \"Learn\" mode by selecting this. ";
                msg += "You can then go through the process to setup a new analysis file.";
                msg += "\n\nStep 2: Specify additional detection parameters for the maximum ";
                msg += "number of objects and/or area. Set a value of 0 to bypass the specific parameter.";
                msg += "\n\nStep 3: Finally, hit the Scan button to run the autoscan analysis.";
                msg += "\n\nNote: Use the Open image button to open another image.";
            }
            else if (tabControl1.SelectedTab == tabPageROIList)		// list of regions
            {
                helpS = new Size(325, 255);
                caption = "AutoScanXT Settings: Regions page";
                msg = "This page displays all the regions of interest found.";
                msg += "\nYou may select some/all regions to be harvested (ie, cut or captured) ";
                msg += "or transfer them to become items in the active capture group.";
                msg += "\n\nStep 1: Click on an item in the regions list or inside the boundary ";
                msg += "of a region on the image to select or deselect it.";
                msg += "\n\nStep 2: Copy Items - copies the selected regions to the active capture group.";
                msg += "\n\nStep 3: Harvest - cut/capture the selected regions (use the UV Cut and ";
                msg += "IR Capture checkboxes).";
            }
            else if (tabControl1.SelectedTab == tabPagePixelSetup)	// pixel setup page
            {
                caption = "AutoScanXT Settings: Pixel analysis";
                msg = "Steps for setting up pixel analysis:";
                msg += "\n\nStep 1: Click on points on the image whose pixels/color represents ";
                msg += "the ROI or background. If you make a mistake, right-click on the point ";
                msg += "and select Remove Point to delete the particular selection.";
                msg += "\nClear button - clears all ROI or background points depending on the selected type.";
                msg += "\n\nStep 2: Select the algorithm and classification type. Set the ";
                msg += "Stringency for Uni-Modal classification, and Mode for Multi-Modal.";
                msg += "\n\nStep 3: Hit the Learn button to create a new analysis file.";
            }
            else if (tabControl1.SelectedTab == tabPageSubImage)	// sub image setup page
            {
                caption = "AutoScanXT Settings: Texture analysis";
                msg = "Steps for setting up texture analysis:";
                msg += "\n\nStep 1: Click on image to begin selection and draw polygon ";
                msg += "around area of interest or background. Double click to close the polygon. ";
                msg += "If you make a mistake, right-click inside a polygon and select ";
                msg += "Remove Polygon to delete it. ";
                msg += "\nClear button - clears all ROI or background polygons.";
                msg += "\n\nStep 2: Select the classification type. Set the Stringency for Uni-";
                msg += "Modal classification, and Mode for Multi-Modal.";
                msg += "\n\nStep 3: Hit the Learn button to add texture analysis.";
            }
            else if (tabControl1.SelectedTab == tabPageMorphology)  // morphology page
            {
                msg = "Steps for setting up morphology analysis:";
                msg += "\n\nStep 1: The ROI found in the previous Pixel/Texture analysis ";
                msg += "is displayed. Click on objects that represent the ROI or background. ";
                msg += "If you select both types, then specify at least 2 of each. ";
                msg += "If you make a mistake, right-click inside an object and select ";
                msg += "Remove Object to de-select it. ";
                msg += "\nClear button - de-select all ROI or background objects.";
                msg += "\n\nStep 2: Select the classification type. Set the Stringency for Uni-";
                msg += "Modal classification, and Mode for Multi-Modal.";
                msg += "\n\nStep 3: Hit the Learn button to add morphology analysis.";
            }
            // When none of the branches match, the placeholder message and caption from above are
            // shown.
            api.ShowNonFadingDialog(caption, msg, helpP, helpS, null, helpP, this);
        }

        /// <summary>
        /// Learn tabs are removed and added at run time; this compares references to tell whether
        /// tp is currently in the tab control.
        /// </summary>
        private bool TabPageFound(TabPage tp)
        {
            bool		found = false;

            for (int i = 0; i < tabControl1.TabPages.Count; i++)
            {
                if (tabControl1.TabPages[i] == tp)
                {
                    found = true;
                    break;
                }
            }
            return found;
        }

        #region ScanPageFunctions
        /// <summary>
        /// Keeps the tab set, LastLearningTabPage and the parent's CurrentSettingPage in step with
        /// the tab the user picks.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (tabControl1.SelectedTab == tabPageScan)
            {
                // Going back to Scan from a learn tab leaves the learning flow. Any answer but
                // Yes, including Cancel (the default button), reselects the learn tab, which runs
                // this handler again for that page.
                if (LastLearningTabPage != tabPageScan)
                {
                    string msg = "Have you completed the learning process? Selecting the Scan page will";
                    msg += "\nexit the learning process to enter the Scan process.";
                    DialogResult rslt = MessageBox.Show(this, msg, "Selecting Scan page",
                                            MessageBoxButtons.YesNoCancel,
                                            MessageBoxIcon.Question,
                                            MessageBoxDefaultButton.Button3);
                    if (rslt != DialogResult.Yes)
                    {
                        tabControl1.SelectedTab = LastLearningTabPage;
                        return;
                    }
                }
                // Reloads the file list so a set just made by a learn step appears, and selects it
                // when its .pxp name matches.
                FillTrainingFiles(textBoxPixTraining.Text);
                // Updated before the tabs are removed. Removing them can change the selection and
                // run this handler again, and the re-entry must not ask the question a second
                // time.
                LastLearningTabPage = tabPageScan;
                MyParent.CurrentSettingPage = AutoScanSetPage.Scan;
                tabControl1.TabPages.Remove(tabPagePixelSetup);
                tabControl1.TabPages.Remove(tabPageSubImage);
                tabControl1.TabPages.Remove(tabPageMorphology);
                tabControl1.SelectedTab = tabPageScan;
                // Resetting to the prompt item means a later pick of "<Create New>" counts as a
                // change again and reopens the pixel page.
                if (cbxScanTrainingFiles.Text == "<Create New>")
                {
                    cbxScanTrainingFiles.SelectedIndex = 0;
                }
            }
            else if (tabControl1.SelectedTab == tabPageROIList)
            {
                MyParent.CurrentSettingPage = AutoScanSetPage.Regions;
            }
            else if (tabControl1.SelectedTab == tabPagePixelSetup)
            {
                MyParent.CurrentSettingPage = AutoScanSetPage.PixelTrain;
                LastLearningTabPage = tabPagePixelSetup;
            }
            else if (tabControl1.SelectedTab == tabPageSubImage)
            {
                MyParent.CurrentSettingPage = AutoScanSetPage.SubImageTrain;
                LastLearningTabPage = tabPageSubImage;
            }
            else if (tabControl1.SelectedTab == tabPageMorphology)
            {
                MyParent.CurrentSettingPage = AutoScanSetPage.ObjectTrain;
                LastLearningTabPage = tabPageMorphology;
            }
        }

        /// <summary>
        /// Rebuilds the Scan tab's list as the prompt item, then "&lt;Create New&gt;", then every
        /// .pxp file in TrainingPath. It selects the entry starting with currentTrainFile, or the
        /// prompt when the name is empty.
        /// </summary>
        private void FillTrainingFiles(string currentTrainFile)
        {
            if (TrainingPath == "") return;
            if (!Directory.Exists(TrainingPath))
            {
                Directory.CreateDirectory(TrainingPath);
            }
            // Only .pxp files are listed, because a training set without a pixel file cannot be
            // scanned.
            string[]	trainFiles = Directory.GetFiles(TrainingPath, "*" + PIXEXT);

            // Clearing the items leaves the combo with no selection, so when currentTrainFile
            // matches nothing the list stays unselected.
            cbxScanTrainingFiles.Items.Clear();
            cbxScanTrainingFiles.Items.Add("Select Saved file, or <Create New>");
            cbxScanTrainingFiles.Items.Add("<Create New>");
            string	onlyFilename;
            foreach (string trainF in trainFiles)
            {
                onlyFilename = Path.GetFileName(trainF);
                cbxScanTrainingFiles.Items.Add(onlyFilename);
            }
            if (currentTrainFile == "")
            {
                cbxScanTrainingFiles.SelectedIndex = 0;
                return;
            }
            
            // FindString matches the first item whose text starts with the given string, ignoring
            // case. For "abc.pxp" it finds the file entry "abc.pxp", since neither of the first
            // two items starts with that text.
            int		matchIndex = cbxScanTrainingFiles.FindString(currentTrainFile);
            if (matchIndex >= 0)
            {
			    cbxScanTrainingFiles.SelectedIndex = matchIndex;
            }
        }

        /// <summary>
        /// Picking "&lt;Create New&gt;" opens the pixel learn tab. Any other pick, the prompt item
        /// included, reloads the training set state through CheckTrainFiles.
        /// </summary>
        private void cbxScanTrainingFiles_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (cbxScanTrainingFiles.Text == "<Create New>")
            {
                if (!TabPageFound(tabPagePixelSetup))
                {
                    tabControl1.TabPages.Add(tabPagePixelSetup);
                }
                tabControl1.SelectedTab = tabPagePixelSetup;
                return;
            }
            CheckTrainFiles(true);
        }

        /// <summary>
        /// Derives the base name from the selected entry, then fills the name boxes and the
        /// Analysis Options checkboxes from which of the three files exist. It returns false only
        /// for an empty selection or a name that is not a .pxp file.
        /// </summary>
        private bool CheckTrainFiles(bool ShowERR)
        {
            string	filename = cbxScanTrainingFiles.Text;
            if (filename == null || filename == "") return false;
            // The prompt item contains "<Create New>", so it passes this test. No files exist with
            // its text as a base name, so all three name boxes end up empty and the option boxes
            // unchecked.
            if (!filename.EndsWith("pxp") &&
                cbxScanTrainingFiles.Text.IndexOf("<Create New>") < 0)
            {
                if (ShowERR)
                {
                    MessageBox.Show(this, "Please select a valid analysis file",
                        "Invalid Analysis File",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                return false;
            }
            string[]	filenParts;

            // The base name is the text before the last dot, so "a.b.pxp" yields "a.b". The .pxp,
            // .sip and .ojp files that share that base name make up one analysis set.
            if (SplitFilename(filename, ".", out filenParts) > 0)
            {
                CurrentTrainFile = string.Join(".", filenParts, 0, Math.Max(1, filenParts.Length - 1));
            }
            // Example: base "abc" checks TrainingPath\abc.pxp. If present, the pixel name box
            // becomes "abc.pxp"; otherwise it is emptied and a scan will refuse to start.
            string	trainingF = string.Format("{0}\\{1}{2}", TrainingPath, CurrentTrainFile, PIXEXT);
            bool	fileExists = File.Exists(trainingF);
            textBoxPixTraining.Text = fileExists ? CurrentTrainFile + PIXEXT : "";
            checkBoxScanDoPixel.Checked = fileExists;

            trainingF = string.Format("{0}\\{1}{2}", TrainingPath, CurrentTrainFile, SUBEXT);
            fileExists = File.Exists(trainingF);
            // The label shows the same text as the disabled text box; both are read back when the
            // texture settings or a scan are prepared.
            textBoxSubImageTraining.Text = fileExists ? CurrentTrainFile + SUBEXT : "";
            labelSubImageTraining.Text = textBoxSubImageTraining.Text;
            checkBoxScanDoSubImage.Checked = fileExists;
            // The texture option can only be ticked when its .sip file exists; the morphology
            // option below follows the same rule for .ojp.
            checkBoxScanDoSubImage.Enabled = fileExists;

            trainingF = string.Format("{0}\\{1}{2}", TrainingPath, CurrentTrainFile, OBJEXT);
            fileExists = File.Exists(trainingF);
            textBoxObjectTraining.Text = fileExists ? CurrentTrainFile + OBJEXT : "";
            labelObjectTraining.Text = textBoxObjectTraining.Text;
            checkBoxScanDoObject.Checked = fileExists;
            checkBoxScanDoObject.Enabled = fileExists;

            return true;
        }

        /// <summary>
        /// Starts a scan with the selected training set. The busy flag is set first so other
        /// handlers are refused while the scan runs.
        /// </summary>
        private void buttonScan_Click(object sender, System.EventArgs e)
        {
            if (_ProcessRunning) return;		// does not proceed if another process is still running
            SetProcessRunning(true);
            // Records which harvest mode the Scan tab chose, in the hidden checkboxes that
            // LCMOnlyChecked and Harvest read.
            checkBoxRegionLCM.Checked = rbtScanLCMOnly.Checked;
            checkBoxRegionUVCut.Checked = rbtScanUVcut.Checked;
            DoAutoScanClassification();
        }

        /// <summary>
        /// Checks that the pixel file exists, decides whether texture and morphology analysis also
        /// run, then starts the parent's scan and waits for it to finish.
        /// </summary>
        private bool DoAutoScanClassification()
        {
            bool	DoSubImageClass = false;
            bool	DoObjectClass = false;
            // An empty pixel name box gives just the folder path plus a backslash. File.Exists is
            // false for that, so the user is told to pick another file.
            string	trainingF = string.Format("{0}\\{1}", TrainingPath, textBoxPixTraining.Text);

            if (!File.Exists(trainingF))
            {
                MessageBox.Show(this, "Please select another analysis file.",
                     "Invalid Analysis File", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // The busy flag was set by the caller, so it has to be cleared here or every later
                // action would be refused.
                SetProcessRunning(false);
                return false;
            }

            trainingF = string.Format("{0}\\{1}", TrainingPath, textBoxSubImageTraining.Text);
            // A stage runs only if its option box is ticked and its file is present; an empty name
            // box gives a folder path, which File.Exists rejects.
            DoSubImageClass = checkBoxScanDoSubImage.Checked && File.Exists(trainingF);
            trainingF = string.Format("{0}\\{1}", TrainingPath, textBoxObjectTraining.Text);
            DoObjectClass = checkBoxScanDoObject.Checked && File.Exists(trainingF);

            actionDelegate	mydel = new actionDelegate(ActionCallback);
            MyParent.DoAutoScanClassification(mydel, DoSubImageClass, DoObjectClass);
            // Blocks until ActionCallback reports the end of the scan.
            WaitForProcessToEnd(AutoScanSetPage.Scan);
            return true;
        }

        /// <summary>
        /// Lets the user choose several saved sets and a new name. For each of the three
        /// extensions, the files of the chosen sets are merged into a file under the new name.
        /// </summary>
        private void buttonScanCombine_Click(object sender, System.EventArgs e)
        {
            if (_ProcessRunning) return;		// does not proceed if another process is still running
            AutoScanCombineTrainingFiles	asctfDlg =
                new AutoScanCombineTrainingFiles(TrainingPath);
            // The dialog is modal; its result is read afterwards through GetFiles and it is
            // disposed at the end.
            asctfDlg.ShowDialog();
            string		newFilename = "newfile";
            string[]	checkedFiles;
            string		combineFolder;
            if (asctfDlg.GetFiles(out newFilename, out combineFolder, out checkedFiles))
            {
                ArrayList	checkedList = new ArrayList();
                foreach (string chkfile in checkedFiles)
                {
                    checkedList.Add(chkfile);
                }
                // Each extension is merged separately. A set lacking a .sip or .ojp file simply
                // drops out of that merge.
                CombineTrainFiles(combineFolder, checkedList, newFilename, PIXEXT);
                CombineTrainFiles(combineFolder, checkedList, newFilename, SUBEXT);
                CombineTrainFiles(combineFolder, checkedList, newFilename, OBJEXT);
                // Refreshes the list so the merged set appears, keeping the current pixel file
                // selected when it still matches.
                FillTrainingFiles(textBoxPixTraining.Text);
            }
            asctfDlg.Dispose();
        }

        /// <summary>
        /// Builds one path per listed set from FileFolder, set name and fileExt, and asks the
        /// parent to merge those that exist into newTrainFile. The parts are joined with no
        /// separator, so FileFolder must end with one.
        /// </summary>
        private void CombineTrainFiles(string FileFolder, ArrayList FilenameList,
                                        string newTrainFile, string fileExt)
        {
            // A blank new name produces no output file at all.
            if (newTrainFile.Trim().Length == 0) return;
            string		newOutFile = string.Format("{0}{1}{2}",
                            FileFolder, newTrainFile, fileExt);
            ArrayList	combiFilenames = new ArrayList();
            string		combiFile;

            foreach (string tfile in FilenameList)
            {
                combiFile = string.Format("{0}{1}{2}", FileFolder, tfile, fileExt);
                if (File.Exists(combiFile))
                {
                    combiFilenames.Add(combiFile);
                }
            }
            // At least two existing inputs are needed: with only one .ojp among the chosen sets,
            // no combined .ojp is written.
            if (combiFilenames.Count > 1)
            {
                MyParent.CombineTrainFiles(combiFilenames, newOutFile);
            }
        }

        /// <summary>
        /// Lets the user load another JPEG image through the parent; it is refused while an
        /// operation runs.
        /// </summary>
        private void buttonScanOpenImage_Click(object sender, EventArgs e)
        {
            if (_ProcessRunning) return;		// does not proceed if another process is still running
            OpenFileDialog openFileDlg = new OpenFileDialog();
            openFileDlg.Filter = "Image files [JPEG Only] (*.jpg)|*.jpg;*.jpeg";
            openFileDlg.FilterIndex = 1;
            openFileDlg.RestoreDirectory = true;

            if (openFileDlg.ShowDialog() == DialogResult.OK)
            {
                string	filename = openFileDlg.FileName;
                MyParent.OpenImageFile(filename);
            }
        }
        #endregion // ScanPageFunctions

        #region ScanResultsFunctions
        /// <summary>
        /// Clicking a row tells the parent the selection changed, so it can update the regions
        /// drawn on the image.
        /// </summary>
        private void checkedListBoxRegions_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            MyParent.RegionsSelectedChanged(false);
        }

        public void ClearRegionsList()
        {
            checkedListBoxRegions.Items.Clear();
        }

        /// <summary>
        /// Replaces the list with one row per region description, in the given order, so row i is
        /// region i for the parent.
        /// </summary>
        public void FillRegionsList(string[] RegionInfo)
        {
            checkedListBoxRegions.Items.Clear();
            for (int i = 0; i < RegionInfo.Length; i++)
            {
                // A null entry ends the fill. For {"r1", null, "r3"} only "r1" is listed, and
                // later rows are dropped.
                if (RegionInfo[i] == null) return;
                checkedListBoxRegions.Items.Add(RegionInfo[i]);
            }
        }

        /// <summary>
        /// Returns one flag per listed region, true where its row is checked. For an empty list it
        /// returns false with a null array.
        /// </summary>
        public bool GetRegionsChecked(out bool[] RegionsChecked)
        {
            RegionsChecked = null;
            int	ItemCount = checkedListBoxRegions.Items.Count;
            if (ItemCount == 0) return false;
            RegionsChecked = new bool[ItemCount];
            for (int i = 0; i < ItemCount; i++)
            {
                RegionsChecked[i] = false;
            }
            if (checkedListBoxRegions.CheckedItems.Count > 0)
            {
                for (int i = 0; i < checkedListBoxRegions.CheckedItems.Count; i++)
                {
                    // CheckedIndices maps the i-th checked row to its position in the list. With
                    // rows 1 and 3 checked, positions 1 and 3 become true.
                    RegionsChecked[checkedListBoxRegions.CheckedIndices[i]] = true;
                }
            }
            return true;
        }

        /// <summary>
        /// Sends the indices of the checked regions to the parent for cutting or capture, using the
        /// UV Cut choice recorded when the scan started, and waits for completion.
        /// </summary>
        private void buttonRegionsHarvest_Click(object sender, System.EventArgs e)
        {
            string	promptStr;
            // An empty selection is reported before the busy check, so the warning appears even
            // while something is running.
            if (checkedListBoxRegions.CheckedItems.Count == 0)
            {
                promptStr = "You have not selected any item to harvest.";
                MessageBox.Show(this, promptStr, "AutoScanXT Harvest", MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }
            if (_ProcessRunning) return;		// does not proceed if another process is still running
            SetProcessRunning(true);

            int		checkCount = checkedListBoxRegions.CheckedItems.Count;
            int[]	checkedIndices = new int[checkCount];
            for (int i = 0; i < checkCount; i++)
            {
                checkedIndices[i] = checkedListBoxRegions.CheckedIndices[i];
            }
            actionDelegate	mydel = new actionDelegate(ActionCallback);
            MyParent.HarvestSelectedItems(mydel, checkedIndices, checkBoxRegionUVCut.Checked);
            // Blocks until ActionCallback reports the end; on success the Regions tab is selected
            // again.
            WaitForProcessToEnd(AutoScanSetPage.Scan);
        }

        /// <summary>
        /// Copies the checked regions, by list index, into the host's active capture group; this
        /// call does not go through the wait loop.
        /// </summary>
        private void buttonRegionsCopyCG_Click(object sender, System.EventArgs e)
        {
            if (_ProcessRunning) return;		// does not proceed if another process is still running
            int		checkCount = checkedListBoxRegions.CheckedItems.Count;
            string	promptStr;
            if (checkCount == 0)
            {
                promptStr = "You have not selected any item to copy.";
                MessageBox.Show(this, promptStr, "AutoScanXT Copy Items", MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }
            int[]	checkedIndices = new int[checkCount];
            for (int i = 0; i < checkCount; i++)
            {
                checkedIndices[i] = checkedListBoxRegions.CheckedIndices[i];
            }
            MyParent.CopyItemsToCaptureGroup(checkedIndices);
        }

        /// <summary>
        /// SetItemChecked does not raise SelectedIndexChanged, so the image is redrawn explicitly
        /// after all rows are checked.
        /// </summary>
        private void buttonRegionSelAll_Click(object sender, System.EventArgs e)
        {
            if (_ProcessRunning) return;		// does not proceed if another process is still running
            for (int i = 0; i < checkedListBoxRegions.Items.Count; i++)
            {
                if (!checkedListBoxRegions.GetItemChecked(i))
                {
                    checkedListBoxRegions.SetItemChecked(i, true);
                }
            }
            MyParent.DrawAutoScanROIs();
        }

        /// <summary>
        /// Unchecks every row, then redraws explicitly for the same reason as Select All.
        /// </summary>
        private void buttonRegionUnSel_Click(object sender, System.EventArgs e)
        {
            if (_ProcessRunning) return;		// does not proceed if another process is still running
            for (int i = 0; i < checkedListBoxRegions.Items.Count; i++)
            {
                if (checkedListBoxRegions.GetItemChecked(i))
                {
                    checkedListBoxRegions.SetItemChecked(i, false);
                }
            }
            MyParent.DrawAutoScanROIs();
        }

        /// <summary>
        /// Called by the parent when the user clicks inside a region on the image. regionIndex must
        /// be a valid row, or the list box throws ArgumentOutOfRangeException.
        /// </summary>
        public void ToggleRegionChecked(int regionIndex)
        {
            if (_ProcessRunning) return;		// does not proceed if another process is still running
            bool	prevChecked = checkedListBoxRegions.GetItemChecked(regionIndex);
            checkedListBoxRegions.SetItemChecked(regionIndex, !prevChecked);
            // Selecting the row scrolls it into view and also raises SelectedIndexChanged, which
            // notifies the parent through RegionsSelectedChanged.
            checkedListBoxRegions.SelectedIndex = regionIndex;
            MyParent.DrawAutoScanROIs();
        }
        #endregion // ScanResultsFunctions

        #region PixelSetup
        /// <summary>
        /// Reads the pixel tab and the Scan tab's limits into a PixelSetting for the parent. Any
        /// unparsable entry shows one error and returns false.
        /// </summary>
        public bool GetPixelAnalysisSetting(out PixelSetting PixSet)
        {
            PixSet = new PixelSetting();
            if (_DialogClosed) return false;
            try
            {
                // SelectedIndex -1, when nothing is chosen, makes GetProcMode throw, and the catch
                // below turns that into the error message.
                PixSet.ProcMode = GetProcMode(cbxPixelAlgorithm.SelectedIndex);
                // Any text other than exactly "Uni-Modal" gives class 2, including text typed into
                // the editable combo.
                PixSet.ClassChoice = (cbxPixelClass.Text == "Uni-Modal") ? 1 : 2;
                PixSet.NumMode = CalcModeValue(textBoxPixelMode.Text, textBoxPixelProbability.Text);
                // An invalid Mode (-1) is only an error for Multi-Modal; Uni-Modal passes it
                // through unused.
                if (PixSet.NumMode < 0 && PixSet.ClassChoice == 2)
                {
                    throw new Exception("Invalid mode value");
                }
                // Converts the entered area in um² into the parent's units by dividing by
                // AreaScale and truncating. With AreaScale 0.25, an entry of 100 gives 400.
                PixSet.MinROISize = (int)(Convert.ToSingle(textBoxPixelMinROI.Text)
                    / MyParent.AreaScale);
                // Slider range is -5 to 5.
                PixSet.LLROffset = trackBarPixelStringency.Value;
                PixSet.AreaInfluence = Convert.ToInt32(textBoxPixelAreaInf.Text);
                PixSet.DebugFlag = (checkBoxPixelDebug.Checked) ? 1 : 0;
                PixSet.TrainFilename = TrainingPath + "\\" + textBoxPixTraining.Text;

                // Maximum area and count come from the Scan tab; 0, the default, means no limit
                // according to the help text.
                PixSet.MaxROISize = (int)(Convert.ToSingle(textBoxScanMaxROIArea.Text)
                    / MyParent.AreaScale);
                PixSet.MaxROICount = Convert.ToInt32(textBoxScanMaxROI.Text);
            }
            catch
            {
                MessageBox.Show(this, "Invalid entries found. Please correct and retry.", "Pixel Analysis Setting",
                    MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Maps a combo index to a processing mode. Each of the indices 0 to 8 maps to itself, and
        /// any other index throws IndexOutOfRangeException.
        /// </summary>
        private int GetProcMode(int index)
        {
            int[]	procModes = { 0, 1, 2, 3, 4, 5, 6, 7, 8 };
            return procModes[index];
        }

        /// <summary>
        /// Packs the pattern count and probability into one number: the integer part is the
        /// patterns and the fraction the probability. "3" and "50" give 3.5; either invalid gives
        /// -1.
        /// </summary>
        private float CalcModeValue(string textPatterns, string textProbability)
        {
            float   ModeVal = -1;
            int     iPatterns = CheckModeColorPatterns(textPatterns, false);
            int     iProbability = CheckModeProbability(textProbability, false);
            if (iPatterns >= 0 && iProbability >= 0)
            {
                ModeVal = iPatterns + (iProbability / 100f);
            }
            return ModeVal;
        }

        /// <summary>
        /// Returns the pattern count when the text is an integer from 2 to 8, and otherwise -99.
        /// With DisplayMsg it warns about bad text; empty text, which fails to parse, stays silent.
        /// </summary>
        private int CheckModeColorPatterns(string textPatterns, bool DisplayMsg)
        {
            int		iPatterns = -99;
            try
            {
                iPatterns = Convert.ToInt32(textPatterns);
                if (iPatterns < 2 || iPatterns > 8)
                {
                    iPatterns = -99;
                }
            }
            catch
            {
                iPatterns = -99;
            }
            if (iPatterns < 0)
            {
                if (DisplayMsg && textPatterns.Length > 0)
                {
                    string  msg = "You have entered an invalid value for Mode - Color Patterns.";
                    msg += "\nThe valid range is [2 - 8].";
                    MessageBox.Show(this, msg, "Invalid entry for Color Patterns",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            return iPatterns;
        }

        /// <summary>
        /// Returns the probability when the text is an integer from 0 to 99, and otherwise -99. It
        /// warns like the pattern check and stays silent on empty text.
        /// </summary>
        private int CheckModeProbability(string textProbability, bool DisplayMsg)
        {
            int		iProbability= -99;
            try
            {
                iProbability = Convert.ToInt32(textProbability);
                if (iProbability < 0 || iProbability > 99)
                {
                    iProbability = -99;
                }
            }
            catch
            {
                iProbability = -99;
            }
            if (iProbability < 0)
            {
                if (DisplayMsg && textProbability.Length > 0)
                {
                    string  msg = "You have entered an invalid value for Mode - Probability Threshold.";
                    msg += "\nThe valid range is [0 - 99].";
                    MessageBox.Show(this, msg, "Invalid entry for Probability Threshold",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            return iProbability;
        }

        #region  PixelSetupEventHandlers
        /// <summary>
        /// The chosen radio button tells the parent whether later clicks on the image mark ROI or
        /// background pixels.
        /// </summary>
        private void rbtPixelROI_CheckedChanged(object sender, System.EventArgs e)
        {
            if (rbtPixelROI.Checked)
            {
                MyParent.ClickPixelType = PixelType.ROI;
            }
        }

        private void rbtPixelBCK_CheckedChanged(object sender, System.EventArgs e)
        {
            if (rbtPixelBCK.Checked)
            {
                MyParent.ClickPixelType = PixelType.BCK;
            }
        }

        /// <summary>
        /// Validates while typing, so an out-of-range entry is reported as soon as it is entered.
        /// </summary>
        private void textBoxPixelMode_TextChanged(object sender, System.EventArgs e)
        {
            CheckModeColorPatterns(textBoxPixelMode.Text, true);
        }

        private void textBoxPixelProbability_TextChanged(object sender, System.EventArgs e)
        {
            CheckModeProbability(textBoxPixelProbability.Text, true);
        }

        /// <summary>
        /// Uni-Modal uses only the stringency slider, while Multi-Modal uses only Mode and
        /// probability; each group is enabled just for its own class. No selection (-1) counts as
        /// Multi-Modal.
        /// </summary>
        private void cbxPixelClass_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            bool	UniMode = (cbxPixelClass.SelectedIndex == 0);
            trackBarPixelStringency.Enabled = UniMode;
            label10.Enabled = UniMode;
            label11.Enabled = UniMode;
            label12.Enabled = UniMode;
            textBoxPixelMode.Enabled = !UniMode;
            textBoxPixelProbability.Enabled = !UniMode;
            label13.Enabled = !UniMode;
            labelPixel32.Enabled = !UniMode;
            labelPixel33.Enabled = !UniMode;
        }

        /// <summary>
        /// Clears only the clicks of the type now selected, then redraws the remaining clicks.
        /// </summary>
        private void buttonPixelClear_Click(object sender, System.EventArgs e)
        {
            if (rbtPixelROI.Checked)
            {
                MyParent.ClearPixelClicks(PixelType.ROI, true);
            }
            else if (rbtPixelBCK.Checked)
            {
                MyParent.ClearPixelClicks(PixelType.BCK, true);
            }
            MyParent.DrawPixelClicks();
        }

        /// <summary>
        /// Creates the pixel analysis file named on this tab. It normalises the name, derives the
        /// texture and morphology names from it, confirms any overwrite, then runs the parent's
        /// pixel learn and waits for it.
        /// </summary>
        private void buttonPixelLearn_Click(object sender, System.EventArgs e)
        {
            string	promptStr;
            if (_ProcessRunning)
            {
                promptStr	= "Another AutoScanXT process is still running.";
                MessageBox.Show(this, promptStr, "Pixel Learn: Processing...",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (textBoxPixTraining.Text == "")
            {
                promptStr	= "You have not specified an analysis file.";
                MessageBox.Show(this, promptStr, "Pixel Learn: Missing file name",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Set before the overwrite prompt, so other buttons are refused while that question is
            // open.
            SetProcessRunning(true);
            checkBoxRegionLCM.Checked = rbtPixelLCMOnly.Checked;
            checkBoxRegionUVCut.Checked = rbtPixelUVcut.Checked;
            string[]	nameVectors;
            SplitFilename(textBoxPixTraining.Text, ".", out nameVectors);
            // Keeps the text before the first dot: "abc" and "abc.pxp" both give "abc", and
            // "a.b.pxp" gives "a".
            CurrentTrainFile = nameVectors[0];
            textBoxPixTraining.Text = string.Format("{0}{1}", CurrentTrainFile, PIXEXT);
            textBoxSubImageTraining.Text = string.Format("{0}{1}", CurrentTrainFile, SUBEXT);
            textBoxObjectTraining.Text = string.Format("{0}{1}", CurrentTrainFile, OBJEXT);
            labelSubImageTraining.Text = textBoxSubImageTraining.Text;
            labelObjectTraining.Text = textBoxObjectTraining.Text;
            string	pixelF = TrainingPath + "\\" + textBoxPixTraining.Text;
            if (File.Exists(pixelF))
            {
                promptStr = "The analysis file already exists. Do you want to proceed?";
                if (MessageBox.Show(this, promptStr, "Pixel Learn: File already exists",	
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    // Declining the overwrite must clear the busy flag, since no callback will
                    // arrive.
                    SetProcessRunning(false);
                    return;
                }
            }

            actionDelegate	mydel = new actionDelegate(ActionCallback);
            MyParent.DoPixelProcessing(mydel);
            WaitForProcessToEnd(AutoScanSetPage.PixelTrain);
        }

        /// <summary>
        /// Redraws the clicked points whenever the area of influence becomes a valid integer; text
        /// that does not parse is silently ignored.
        /// </summary>
        private void textBoxPixelAreaInf_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                Convert.ToInt32(textBoxPixelAreaInf.Text);
                MyParent.DrawPixelClicks();
            }
            catch
            {}
        }
        #endregion // PixelSetupEventHandlers
        
        #endregion // PixelSetup

        #region  SubImageSetup
        /// <summary>
        /// Reads the texture tab into a SubImageSetting, using the same mode, class and area rules
        /// as the pixel setting. Any unparsable entry shows one error and returns false.
        /// </summary>
        public bool GetSubImageAnalysisSetting(out SubImageSetting SubISet)
        {
            SubISet = new SubImageSetting();
            if (_DialogClosed) return false;
            try
            {
                SubISet.ClassChoice = (cbxSubImageClass.Text == "Uni-Modal") ? 1 : 2;
                SubISet.NumMode = CalcModeValue(textBoxSubImageMode.Text, textBoxSubImageProbability.Text);
                if (SubISet.NumMode < 0 && SubISet.ClassChoice == 2)
                {
                    throw new Exception("Invalid mode value");
                }
                SubISet.MinROISize = (int)(Convert.ToSingle(textBoxSubImageMinROI.Text)
                    / MyParent.AreaScale);
                // SubImageSize is taken as typed, in whole units, with no scaling.
                SubISet.SubImageSize = Convert.ToInt32(textBoxSubImageSize.Text);
                SubISet.LLROffset = trackBarSubImageStringency.Value;
                SubISet.DebugFlag = (checkBoxSubImageDebug.Checked) ? 1 : 0;
                SubISet.TrainFilename = TrainingPath + "\\" + textBoxSubImageTraining.Text;
            }
            catch
            {
                MessageBox.Show(this, "Invalid entries found. Please correct and retry.", "Sub-Image Analysis Setting",
                    MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return false;
            }
            return true;
        }

        #region  SubImageSetupEventHandlers
        /// <summary>
        /// Tells the parent whether polygons drawn next on the image enclose ROI or background
        /// texture.
        /// </summary>
        private void rbtSubImageROI_CheckedChanged(object sender, System.EventArgs e)
        {
            if (rbtSubImageROI.Checked)
            {
                MyParent.ClickPolygonType = PixelType.ROI;
            }
        }

        private void rbtSubImageBCK_CheckedChanged(object sender, System.EventArgs e)
        {
            if (rbtSubImageBCK.Checked)
            {
                MyParent.ClickPolygonType = PixelType.BCK;
            }
        }

        /// <summary>
        /// Removes only the polygons of the selected type, then redraws the rest.
        /// </summary>
        private void buttonSubImageClear_Click(object sender, System.EventArgs e)
        {
            if (rbtSubImageROI.Checked)
            {
                MyParent.ClearSubImagePolygons(PixelType.ROI, true);
            }
            else if (rbtSubImageBCK.Checked)
            {
                MyParent.ClearSubImagePolygons(PixelType.BCK, true);
            }
            MyParent.DrawSubImagePolygons();
        }

        private void textBoxSubImageMode_TextChanged(object sender, System.EventArgs e)
        {
            CheckModeColorPatterns(textBoxSubImageMode.Text, true);
        }

        private void textBoxSubImageProbability_TextChanged(object sender, System.EventArgs e)
        {
            CheckModeProbability(textBoxSubImageProbability.Text, true);
        }

        /// <summary>
        /// Same enabling rule as the pixel classification combo, applied to the texture tab's
        /// controls.
        /// </summary>
        private void cbxSubImageClass_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            bool	UniMode = (cbxSubImageClass.SelectedIndex == 0);
            trackBarSubImageStringency.Enabled = UniMode;
            label3.Enabled = UniMode;
            label4.Enabled = UniMode;
            label5.Enabled = UniMode;
            textBoxSubImageMode.Enabled = !UniMode;
            textBoxSubImageProbability.Enabled = !UniMode;
            label6.Enabled = !UniMode;
            labelSubImage34.Enabled = !UniMode;
            labelSubImage35.Enabled = !UniMode;
        }

        /// <summary>
        /// Runs the parent's texture learn for the current set. The .sip name was fixed earlier by
        /// the pixel learn or by CheckTrainFiles.
        /// </summary>
        private void buttonSubImageLearn_Click(object sender, System.EventArgs e)
        {
            if (_ProcessRunning) return;		// does not proceed if another process is still running
            SetProcessRunning(true);
            // Records this tab's harvest mode for LCMOnlyChecked and Harvest, as the other start
            // buttons do.
            checkBoxRegionLCM.Checked = rbtSubImageLCMOnly.Checked;
            checkBoxRegionUVCut.Checked = rbtSubImageUVcut.Checked;
            actionDelegate	mydel = new actionDelegate(ActionCallback);
            MyParent.DoSubImageProcessing(mydel);
            // Blocks until ActionCallback reports the end of the learn.
            WaitForProcessToEnd(AutoScanSetPage.PixelTrain);
        }
        #endregion // SubImageSetupEventHandlers

        #endregion  // SubImageSetup

        #region  MorphologySetup
        /// <summary>
        /// Reads the morphology tab into an ObjectSetting with the same rules as the other
        /// settings; it has no size or area-of-influence entry.
        /// </summary>
        public bool GetObjectAnalysisSetting(out ObjectSetting ObjSet)
        {
            ObjSet = new ObjectSetting();
            if (_DialogClosed) return false;
            try
            {
                ObjSet.ClassChoice = (cbxObjectClass.Text == "Uni-Modal") ? 1 : 2;
                ObjSet.NumMode = CalcModeValue(textBoxObjectMode.Text, textBoxObjectProbability.Text);
                if (ObjSet.NumMode < 0 && ObjSet.ClassChoice == 2)
                {
                    throw new Exception("Invalid mode value");
                }
                ObjSet.MinROISize = (int)(Convert.ToSingle(textBoxObjectMinROI.Text)
                    / MyParent.AreaScale);
                ObjSet.LLROffset = trackBarObjectStringency.Value;
                ObjSet.DebugFlag = (checkBoxObjectDebug.Checked) ? 1 : 0;
                ObjSet.TrainFilename = TrainingPath + "\\" + textBoxObjectTraining.Text;
            }
            catch
            {
                MessageBox.Show(this, "Invalid entries found. Please correct and retry.", "Object Analysis Setting",
                    MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return false;
            }
            return true;
        }

        #region  MorphologySetupEventHandlers
        /// <summary>
        /// Tells the parent whether objects clicked next on the image count as ROI or background.
        /// </summary>
        private void rbtObjectROI_CheckedChanged(object sender, System.EventArgs e)
        {
            if (rbtObjectROI.Checked)
            {
                MyParent.ClickObjectType = PixelType.ROI;
            }
        }

        private void rbtObjectBCK_CheckedChanged(object sender, System.EventArgs e)
        {
            if (rbtObjectBCK.Checked)
            {
                MyParent.ClickObjectType = PixelType.BCK;
            }
        }

        /// <summary>
        /// Same enabling rule as the other classification combos, applied to the morphology tab's
        /// controls.
        /// </summary>
        private void cbxObjectClass_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            bool	UniMode = (cbxObjectClass.SelectedIndex == 0);
            trackBarObjectStringency.Enabled = UniMode;
            label7.Enabled = UniMode;
            label21.Enabled = UniMode;
            label25.Enabled = UniMode;
            textBoxObjectMode.Enabled = !UniMode;
            textBoxObjectProbability.Enabled = !UniMode;
            label26.Enabled = !UniMode;
            labelObject38.Enabled = !UniMode;
            labelObject39.Enabled = !UniMode;
        }

        private void textBoxObjectMode_TextChanged(object sender, System.EventArgs e)
        {
            CheckModeColorPatterns(textBoxObjectMode.Text, true);
        }

        private void textBoxObjectProbability_TextChanged(object sender, System.EventArgs e)
        {
            CheckModeProbability(textBoxObjectProbability.Text, true);
        }

        /// <summary>
        /// Deselects only the objects of the chosen type, then redraws the object regions.
        /// </summary>
        private void buttonObjectClear_Click(object sender, System.EventArgs e)
        {
            if (rbtObjectROI.Checked)
            {
                MyParent.ClearObjectSelected(PixelType.ROI, true);
            }
            else if (rbtObjectBCK.Checked)
            {
                MyParent.ClearObjectSelected(PixelType.BCK, true);
            }
            MyParent.DrawObjectRegions();
        }

        /// <summary>
        /// Runs the parent's morphology learn for the current set, using the .ojp name fixed
        /// earlier.
        /// </summary>
        private void buttonObjectLearn_Click(object sender, System.EventArgs e)
        {
            if (_ProcessRunning) return;		// does not proceed if another process is still running
            SetProcessRunning(true);
            checkBoxRegionLCM.Checked = rbtObjectLCMOnly.Checked;
            checkBoxRegionUVCut.Checked = rbtObjectUVcut.Checked;
            actionDelegate	mydel = new actionDelegate(ActionCallback);
            MyParent.DoObjectProcessing(mydel);
            // Blocks until ActionCallback reports the end of the learn.
            WaitForProcessToEnd(AutoScanSetPage.PixelTrain);
        }
        #endregion // MorphologySetupEventHandlers

        #endregion  // MorphologySetup
    }
}
