/*
 * Runs a tiled automatic scan of a slide area, and the harvest of the regions it finds, as a
 * three-tab settings dialog over the P3api instrument object. The user picks an area on the slide
 * overview and an analysis file. A worker thread then steps the stage over a serpentine grid of
 * tiles, autofocusing and saving each tile image, and hands it to ManagedAutoScan for pixel,
 * texture and morphology classification on a second thread while the stage moves on to the next
 * tile. Each tile's regions are copied in microns into AllTilesRegions, and the tile's index
 * range, time and focus are recorded in a TiledAutoScanSerializer that is saved as XML; the grid
 * preview and the checked region list are rebuilt from these. Harvest walks the same grid, reopens
 * each tile that has selected regions, and cuts and captures them on a third thread, with the UI
 * and the threads coordinating through _ProcessRunning, _AutoScanTileRunning and
 * _HarvestTileRunning, which are polled while a step runs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Collections;
using System.Threading;
using P3API;
using CommonTypesParms;
using XTAutoScanManagedLib;
using DrawingItems;
using DrawingItemGraphics;

namespace XTAutoScan
{
	/// <summary>
	/// This class represents a dialog for setting up AutoScanXT.
	/// </summary>

	public partial class XTAutoScanTiledSetting : System.Windows.Forms.Form
	{
		/// <summary>
		/// File extensions of the three parts of an analysis file: PIXEXT for the pixel part, which
		/// alone is required to scan, SUBEXT for texture and OBJEXT for morphology; CheckTrainFiles
		/// tests for each one beside the chosen base name.
		/// </summary>
		public const string PIXEXT = ".pxp";
		public const string SUBEXT = ".sip";
		public const string OBJEXT = ".ojp";

		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPageScan;
		private System.Windows.Forms.Panel panelScan;
		private System.Windows.Forms.RadioButton rbtScanLCMOnly;
		private System.Windows.Forms.RadioButton rbtScanUVcut;
		private System.Windows.Forms.GroupBox groupBoxScanOptions;
		private System.Windows.Forms.CheckBox checkBoxScanDoPixel;
		private System.Windows.Forms.CheckBox checkBoxScanDoSubImage;
		private System.Windows.Forms.CheckBox checkBoxScanDoObject;
		private System.Windows.Forms.GroupBox groupBoxScanSelect;
		private System.Windows.Forms.ComboBox cbxScanTrainingFiles;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button buttonScanCombine;
		private System.Windows.Forms.GroupBox groupBoxDetection;
		private System.Windows.Forms.CheckBox checkBoxGetHoles;
		private System.Windows.Forms.TextBox textBoxScanMaxROIArea;
		private System.Windows.Forms.TextBox textBoxScanMaxROI;
		private System.Windows.Forms.Label label19;
		private System.Windows.Forms.Label label20;
		private System.Windows.Forms.Button buttonScan;
		private System.Windows.Forms.GroupBox groupBoxScanArea;
		private System.Windows.Forms.RadioButton rbtScanArea;
		private System.Windows.Forms.RadioButton rbtScanMacro;
		private System.Windows.Forms.RadioButton rbtScanHS;
		private System.Windows.Forms.RadioButton rbtScanScreen;
		private System.Windows.Forms.TabPage tabPageSlideOverview;
		private System.Windows.Forms.TabPage tabPageTiledImage;
		private System.Windows.Forms.Panel panelRoadmap1;
		private System.Windows.Forms.PictureBox pictureBoxRoadmap1;
		private System.Windows.Forms.Panel panelSlideOverview;
		private System.Windows.Forms.Panel panelTiledImage;
		private System.Windows.Forms.Panel panelRegions;
		private System.Windows.Forms.Button buttonRegionsHarvest;
		private System.Windows.Forms.Button buttonRegionsCopyCG;
		private System.Windows.Forms.Button buttonRegionUnSel;
		private System.Windows.Forms.Button buttonRegionSelAll;
		private System.Windows.Forms.Label label31;
		private System.Windows.Forms.Label label29;
		private System.Windows.Forms.CheckedListBox checkedListBoxRegions;
		private System.Windows.Forms.Label label22;
		private System.Windows.Forms.PictureBox pictureBoxTiledImage;
		private System.Windows.Forms.Label labelFormHelp;
		private System.Windows.Forms.RadioButton radioButtonSelected;
		private System.Windows.Forms.RadioButton radioButtonWholeCap;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Button buttonOverviewGetSlide;
		private System.Windows.Forms.Button buttonScanOpenImage;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label labelTiledTotal;
		private System.Windows.Forms.Label labelTiledLeft;
		private System.Windows.Forms.Label labelTiledTime;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Button buttonTileStop;
		private System.Windows.Forms.GroupBox groupBoxTileRegionsStatus;
		private System.Windows.Forms.GroupBox groupBoxAreaType;
		private System.Windows.Forms.CheckBox checkBoxOverviewMoveStage;
		private System.Windows.Forms.Label labelSlideOverview1;
		private System.Windows.Forms.Panel panelSlideOverviewNotes;

		/// <summary>
		/// Base name of the scan; it is passed by ref to TiledAutoScan.Initialize and then names
		/// the XML record written in ImageFolder.
		/// </summary>
		private string ScanName;


		/// <summary>
		/// Slide and cap ids filled by api.GetOverviewDefinition; a cap id outside 0 to 4 turns off
		/// both the cap circle and whole-cap selection.
		/// </summary>
		private int activeSlideID;
		private int activeCapID;
		private Rectangle SlideBorder;		// position of slide image in roadmap
		private Rectangle CapLocation;		// position of cap in micron
		private Rectangle VideoBox;			// position of videobox in micron
		/// <summary>
		/// Cap position returned with the overview; X and Y are stored in the scan record as the
		/// cap position and Width as the cap size.
		/// </summary>
		private RectangleF CapStagePos;

		private float ovMicronPerPixelX;
		private float ovMicronPerPixelY;
		private int videoWidth;
		private int videoHeight;
		/// <summary>
		/// Slide extent, read by api.GetSlideMicronPosition each time the overview definition is
		/// fetched successfully.
		/// </summary>
		private RectangleF SlideRect;

		// Tiled image and ROI's 
		private XTAutoScanTiledForm XAF;

		// P3API for Instrument features.
		protected P3api			api;                // global API object

		/// <summary>
		/// Capture group that holds the scan's drawing items; it is emptied at scan start and on
		/// Dispose, and is addressed by this index for selecting, cutting and capturing.
		/// </summary>
		int AutoScanGroupIndex;
		/// <summary>
		/// Classifier wrapper; its regions list holds only the results of the last classified tile
		/// and is cleared before each new classification.
		/// </summary>
		XTAutoScanManagedLib.ManagedAutoScan oManaged;
		/// <summary>
		/// ProcessThread runs the whole scan or harvest loop, AutoscanThread classifies one tile
		/// and HarvestThread cuts and captures one tile; the loop thread waits on the other two
		/// through the running flags.
		/// </summary>
		private Thread ProcessThread;
		private Thread AutoscanThread;
		private Thread HarvestThread;
		/// <summary>
		/// Arguments handed from the starting method to its thread method, since ThreadStart takes
		/// no parameters; each is set just before its thread is started.
		/// </summary>
		private bool thrDoSubImageClass;
		private bool thrDoObjectClass;
		private bool thrCutItems;
		private bool thrCaptureItems;
		private int[] thrSelectedItems;

		// AutoScan unmanaged parameters
		bool ReturnStatus = false;
		/// <summary>
		/// Folder of the analysis files; when empty, FillTrainingFiles does nothing.
		/// </summary>
		string TrainingPath;
		/// <summary>
		/// Base name of the chosen analysis file without extension; the three fields below hold
		/// that name plus the extension of each part that exists, or an empty string.
		/// </summary>
		string CurrentTrainFile;
		string PixelTrainFile;
		string SubImageTrainFile;
		string ObjectTrainFile;
		/// <summary>
		/// Rubber band on the overview, in overview picture pixels; both points also go to
		/// api.GetSelectedAreaInfo to get the scan area, and a last point of (0, 0) means no band
		/// is drawn.
		/// </summary>
		bool selectionInProcess;
		Point selectionStartPoint;
		Point selectionLastPoint;
		/// <summary>
		/// ImageFolder is joined to tile and XML file names by plain concatenation, so it must end
		/// with a path separator.
		/// </summary>
		string ImageFolder;
		string ImageFilename;
		/// <summary>
		/// Geometry of the image open in XAF, copied by OpenImageFile; ImageScale is microns per
		/// pixel and ImageX, ImageY is the micron position of pixel (0, 0), as the two conversion
		/// methods use them.
		/// </summary>
		float ImageScale, ImageX, ImageY;
		int ImageW, ImageH;
		/// <summary>
		/// Validity of the open image; the harvest thread and CopyItemsToCaptureGroup refuse to run
		/// while it is false.
		/// </summary>
		bool ImageValid;
		/// <summary>
		/// Set from the opened image info; DoPixelClassification returns false until an image is
		/// loaded.
		/// </summary>
		bool ASImageLoaded = false;
		/// <summary>
		/// Size of one grid cell in the preview bitmap and the grid's column and row counts; TileW
		/// and TileH are 0 until a scan sets them, and clicks on the preview are ignored until
		/// then.
		/// </summary>
		int TileW, TileH, TileCols, TileRows;
		/// <summary>
		/// Raised by the stage move completion callback and polled by MoveStageAndFocus.
		/// </summary>
		bool StageMoveDone = false;
		/// <summary>
		/// When true, a scan refuses to start without the active cap on the slide, even for a
		/// selected area.
		/// </summary>
		bool ScanWithinCapOnly = false;
		/// <summary>
		/// Abort request from Escape or the Abort button; the scan loop checks it before each tile
		/// acquisition and the harvest loop before each tile.
		/// </summary>
		bool UserEscaped = false;
		// Tiled AutoScanXT:
		FileManager.TiledAutoScanSerializer TiledAutoScan;

		// flags for reporting status.
		private bool _ProcessRunning = false;
		/// <summary>
		/// Per-step flags: true while one tile is classified or one tile is harvested; polled by
		/// WaitForProcessToEnd and cleared through ActionCallback.
		/// </summary>
		private bool _AutoScanTileRunning = false;
		private bool _HarvestTileRunning = false;
		/// <summary>
		/// Copies of the LCM Only and UV Cut radio buttons, taken on the UI thread when a scan or
		/// harvest starts, so worker threads read these instead of the controls.
		/// </summary>
		private bool _LCMOnlyChecked;
		private bool _UVCutChecked;

		/// <summary>
		/// Checked by DoPixelClassification, which returns false once it is true.
		/// </summary>
		private bool _DialogClosed = false;
		
		private float _AreaScale;
		
		/// <summary>
		/// AllTilesRegions holds a micron copy of every region of every tile in scan order, so each
		/// tile's regions form one contiguous index range; MgdObjRegions points at the classifier's
		/// list for the last tile.
		/// </summary>
		private ArrayList AllTilesRegions;
		private ArrayList MgdObjRegions;
		/// <summary>
		/// Index range in AllTilesRegions of the tile shown in the region list, so list row j maps
		/// to entry FirstRegionOfTile + j; both are -1 when no range is shown.
		/// </summary>
		private int _FirstRegionOfTile = -1;
		private int _LastRegionOfTile = -1;


		// Tiled AutoScanXt
		TestTimer estTimer;
		/// <summary>
		/// Elapsed scan time at the last recorded tile; the difference to the next reading is
		/// stored as that tile's scan time.
		/// </summary>
		double LastTileTime = 0;
		/// <summary>
		/// Count of AllTilesRegions taken just before a tile is classified, which becomes that
		/// tile's first region index when it is recorded.
		/// </summary>
		int TotalRegionsFound;
		AutoScanImageInfo ASImageInfo;
		/// <summary>
		/// Tile currently shown in the grid and list; -1 until a tile is acquired or clicked.
		/// </summary>
		int CurrentCol = -1;
		int CurrentRow = -1;
		/// <summary>
		/// Limits used by the last pixel classification, the size in pixels and the count in
		/// regions; MaxRegionCount also caps the rows the region list builders make, with 0 meaning
		/// no cap.
		/// </summary>
		int MaxRegionSize;
		int MaxRegionCount;
		/// <summary>
		/// Checked state of each row of the region list, filled by the region info builders and
		/// read by FillRegionsList when it restores checks.
		/// </summary>
		public bool[] RegionChecked;
		/// <summary>
		/// MaxROICount and MaxROImicronSq come from the two text boxes; XAFAreaScale is the square
		/// of the image scale and turns the area limit into the pixel size limit.
		/// </summary>
		private int MaxROICount;			
		private float MaxROImicronSq;		// from keyin
		private float XAFAreaScale;

		/// <summary>
		/// Builds the tab pages in the order Slide Overview, Scan, Tiled Image &amp; Regions and
		/// wires their handlers; KeyPreview lets the form see Escape first, the pixel analysis box
		/// starts disabled, and LCM Only, Select Area and the Screen area choice start checked.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPageSlideOverview = new System.Windows.Forms.TabPage();
			this.groupBoxAreaType = new System.Windows.Forms.GroupBox();
			this.radioButtonSelected = new System.Windows.Forms.RadioButton();
			this.radioButtonWholeCap = new System.Windows.Forms.RadioButton();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.checkBoxOverviewMoveStage = new System.Windows.Forms.CheckBox();
			this.buttonOverviewGetSlide = new System.Windows.Forms.Button();
			this.panelSlideOverview = new System.Windows.Forms.Panel();
			this.panelRoadmap1 = new System.Windows.Forms.Panel();
			this.pictureBoxRoadmap1 = new System.Windows.Forms.PictureBox();
			this.tabPageScan = new System.Windows.Forms.TabPage();
			this.panelScan = new System.Windows.Forms.Panel();
			this.buttonScanOpenImage = new System.Windows.Forms.Button();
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
			this.buttonScan = new System.Windows.Forms.Button();
			this.groupBoxScanArea = new System.Windows.Forms.GroupBox();
			this.rbtScanArea = new System.Windows.Forms.RadioButton();
			this.rbtScanMacro = new System.Windows.Forms.RadioButton();
			this.rbtScanHS = new System.Windows.Forms.RadioButton();
			this.rbtScanScreen = new System.Windows.Forms.RadioButton();
			this.tabPageTiledImage = new System.Windows.Forms.TabPage();
			this.buttonRegionsHarvest = new System.Windows.Forms.Button();
			this.buttonRegionsCopyCG = new System.Windows.Forms.Button();
			this.groupBoxTileRegionsStatus = new System.Windows.Forms.GroupBox();
			this.buttonTileStop = new System.Windows.Forms.Button();
			this.labelTiledTime = new System.Windows.Forms.Label();
			this.labelTiledLeft = new System.Windows.Forms.Label();
			this.labelTiledTotal = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.panelRegions = new System.Windows.Forms.Panel();
			this.buttonRegionUnSel = new System.Windows.Forms.Button();
			this.buttonRegionSelAll = new System.Windows.Forms.Button();
			this.label31 = new System.Windows.Forms.Label();
			this.label29 = new System.Windows.Forms.Label();
			this.checkedListBoxRegions = new System.Windows.Forms.CheckedListBox();
			this.label22 = new System.Windows.Forms.Label();
			this.panelTiledImage = new System.Windows.Forms.Panel();
			this.pictureBoxTiledImage = new System.Windows.Forms.PictureBox();
			this.labelFormHelp = new System.Windows.Forms.Label();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.panelSlideOverviewNotes = new System.Windows.Forms.Panel();
			this.labelSlideOverview1 = new System.Windows.Forms.Label();
			this.tabControl1.SuspendLayout();
			this.tabPageSlideOverview.SuspendLayout();
			this.groupBoxAreaType.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.panelSlideOverview.SuspendLayout();
			this.panelRoadmap1.SuspendLayout();
			this.tabPageScan.SuspendLayout();
			this.panelScan.SuspendLayout();
			this.groupBoxScanOptions.SuspendLayout();
			this.groupBoxScanSelect.SuspendLayout();
			this.groupBoxDetection.SuspendLayout();
			this.groupBoxScanArea.SuspendLayout();
			this.tabPageTiledImage.SuspendLayout();
			this.groupBoxTileRegionsStatus.SuspendLayout();
			this.panelRegions.SuspendLayout();
			this.panelTiledImage.SuspendLayout();
			this.panelSlideOverviewNotes.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPageSlideOverview);
			this.tabControl1.Controls.Add(this.tabPageScan);
			this.tabControl1.Controls.Add(this.tabPageTiledImage);
			this.tabControl1.Location = new System.Drawing.Point(6, 6);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(546, 443);
			this.tabControl1.TabIndex = 1;
			this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
			// 
			// tabPageSlideOverview
			// 
			this.tabPageSlideOverview.Controls.Add(this.panelSlideOverviewNotes);
			this.tabPageSlideOverview.Controls.Add(this.groupBoxAreaType);
			this.tabPageSlideOverview.Controls.Add(this.groupBox3);
			this.tabPageSlideOverview.Controls.Add(this.buttonOverviewGetSlide);
			this.tabPageSlideOverview.Controls.Add(this.panelSlideOverview);
			this.tabPageSlideOverview.Location = new System.Drawing.Point(4, 22);
			this.tabPageSlideOverview.Name = "tabPageSlideOverview";
			this.tabPageSlideOverview.Size = new System.Drawing.Size(538, 417);
			this.tabPageSlideOverview.TabIndex = 2;
			this.tabPageSlideOverview.Text = " Slide Overview ";
			this.tabPageSlideOverview.ToolTipText = "Display the slide overview for selecting tiled image region.";
			this.tabPageSlideOverview.Visible = false;
			// 
			// groupBoxAreaType
			// 
			this.groupBoxAreaType.Controls.Add(this.radioButtonSelected);
			this.groupBoxAreaType.Controls.Add(this.radioButtonWholeCap);
			this.groupBoxAreaType.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBoxAreaType.Location = new System.Drawing.Point(428, 355);
			this.groupBoxAreaType.Name = "groupBoxAreaType";
			this.groupBoxAreaType.Size = new System.Drawing.Size(99, 50);
			this.groupBoxAreaType.TabIndex = 20;
			this.groupBoxAreaType.TabStop = false;
			// 
			// radioButtonSelected
			// 
			this.radioButtonSelected.Checked = true;
			this.radioButtonSelected.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.radioButtonSelected.Location = new System.Drawing.Point(10, 22);
			this.radioButtonSelected.Name = "radioButtonSelected";
			this.radioButtonSelected.Size = new System.Drawing.Size(84, 24);
			this.radioButtonSelected.TabIndex = 21;
			this.radioButtonSelected.TabStop = true;
			this.radioButtonSelected.Text = "Select Area";
			this.toolTip1.SetToolTip(this.radioButtonSelected, "Selection to auto-scan the selected area.");
			// 
			// radioButtonWholeCap
			// 
			this.radioButtonWholeCap.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.radioButtonWholeCap.Location = new System.Drawing.Point(10, 4);
			this.radioButtonWholeCap.Name = "radioButtonWholeCap";
			this.radioButtonWholeCap.Size = new System.Drawing.Size(85, 24);
			this.radioButtonWholeCap.TabIndex = 20;
			this.radioButtonWholeCap.Text = "Whole Cap";
			this.toolTip1.SetToolTip(this.radioButtonWholeCap, "Selection to auto-scan the area inside the cap which will be automatically highli" +
				"ghted.");
			this.radioButtonWholeCap.CheckedChanged += new System.EventHandler(this.radioButtonWholeCap_CheckedChanged);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.checkBoxOverviewMoveStage);
			this.groupBox3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBox3.Location = new System.Drawing.Point(312, 382);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(102, 25);
			this.groupBox3.TabIndex = 22;
			this.groupBox3.TabStop = false;
			// 
			// checkBoxOverviewMoveStage
			// 
			this.checkBoxOverviewMoveStage.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxOverviewMoveStage.Location = new System.Drawing.Point(12, 3);
			this.checkBoxOverviewMoveStage.Name = "checkBoxOverviewMoveStage";
			this.checkBoxOverviewMoveStage.Size = new System.Drawing.Size(82, 18);
			this.checkBoxOverviewMoveStage.TabIndex = 22;
			this.checkBoxOverviewMoveStage.Text = "Move Stage";
			this.toolTip1.SetToolTip(this.checkBoxOverviewMoveStage, "Check this to move the stage when the overview is clicked. Uncheck to allow drawi" +
				"ng to select area.");
			// 
			// buttonOverviewGetSlide
			// 
			this.buttonOverviewGetSlide.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonOverviewGetSlide.Location = new System.Drawing.Point(302, 355);
			this.buttonOverviewGetSlide.Name = "buttonOverviewGetSlide";
			this.buttonOverviewGetSlide.Size = new System.Drawing.Size(122, 23);
			this.buttonOverviewGetSlide.TabIndex = 14;
			this.buttonOverviewGetSlide.Text = "Update Slide Overview";
			this.toolTip1.SetToolTip(this.buttonOverviewGetSlide, "Update the slide overview image information and borders.");
			this.buttonOverviewGetSlide.Click += new System.EventHandler(this.buttonOverviewGetSlide_Click);
			// 
			// panelSlideOverview
			// 
			this.panelSlideOverview.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelSlideOverview.Controls.Add(this.panelRoadmap1);
			this.panelSlideOverview.Location = new System.Drawing.Point(8, 7);
			this.panelSlideOverview.Name = "panelSlideOverview";
			this.panelSlideOverview.Size = new System.Drawing.Size(520, 337);
			this.panelSlideOverview.TabIndex = 1;
			// 
			// panelRoadmap1
			// 
			this.panelRoadmap1.AutoScroll = true;
			this.panelRoadmap1.Controls.Add(this.pictureBoxRoadmap1);
			this.panelRoadmap1.Location = new System.Drawing.Point(16, 6);
			this.panelRoadmap1.Name = "panelRoadmap1";
			this.panelRoadmap1.Size = new System.Drawing.Size(485, 320);
			this.panelRoadmap1.TabIndex = 48;
			// 
			// pictureBoxRoadmap1
			// 
			this.pictureBoxRoadmap1.BackColor = System.Drawing.SystemColors.ControlDark;
			this.pictureBoxRoadmap1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pictureBoxRoadmap1.Location = new System.Drawing.Point(0, 0);
			this.pictureBoxRoadmap1.Name = "pictureBoxRoadmap1";
			this.pictureBoxRoadmap1.Size = new System.Drawing.Size(480, 160);
			this.pictureBoxRoadmap1.TabIndex = 13;
			this.pictureBoxRoadmap1.TabStop = false;
			this.pictureBoxRoadmap1.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxRoadmap1_Paint);
			this.pictureBoxRoadmap1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxRoadmap1_MouseUp);
			this.pictureBoxRoadmap1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBoxRoadmap1_MouseMove);
			this.pictureBoxRoadmap1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxRoadmap1_MouseDown);
			// 
			// tabPageScan
			// 
			this.tabPageScan.Controls.Add(this.panelScan);
			this.tabPageScan.Location = new System.Drawing.Point(4, 22);
			this.tabPageScan.Name = "tabPageScan";
			this.tabPageScan.Size = new System.Drawing.Size(538, 417);
			this.tabPageScan.TabIndex = 0;
			this.tabPageScan.Text = " Scan ";
			this.tabPageScan.ToolTipText = "Execute autoscan, or set-up by a new analysis file.";
			// 
			// panelScan
			// 
			this.panelScan.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelScan.Controls.Add(this.buttonScanOpenImage);
			this.panelScan.Controls.Add(this.rbtScanLCMOnly);
			this.panelScan.Controls.Add(this.rbtScanUVcut);
			this.panelScan.Controls.Add(this.groupBoxScanOptions);
			this.panelScan.Controls.Add(this.groupBoxScanSelect);
			this.panelScan.Controls.Add(this.groupBoxDetection);
			this.panelScan.Controls.Add(this.buttonScan);
			this.panelScan.Controls.Add(this.groupBoxScanArea);
			this.panelScan.Location = new System.Drawing.Point(8, 7);
			this.panelScan.Name = "panelScan";
			this.panelScan.Size = new System.Drawing.Size(520, 393);
			this.panelScan.TabIndex = 0;
			// 
			// buttonScanOpenImage
			// 
			this.buttonScanOpenImage.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonScanOpenImage.Location = new System.Drawing.Point(64, 336);
			this.buttonScanOpenImage.Name = "buttonScanOpenImage";
			this.buttonScanOpenImage.Size = new System.Drawing.Size(96, 23);
			this.buttonScanOpenImage.TabIndex = 21;
			this.buttonScanOpenImage.Text = "Open Image";
			this.toolTip1.SetToolTip(this.buttonScanOpenImage, "Launch the autoscan with the selected analysis file.");
			this.buttonScanOpenImage.Visible = false;
			this.buttonScanOpenImage.Click += new System.EventHandler(this.buttonScanOpenImage_Click);
			// 
			// rbtScanLCMOnly
			// 
			this.rbtScanLCMOnly.Checked = true;
			this.rbtScanLCMOnly.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbtScanLCMOnly.Location = new System.Drawing.Point(295, 346);
			this.rbtScanLCMOnly.Name = "rbtScanLCMOnly";
			this.rbtScanLCMOnly.Size = new System.Drawing.Size(68, 24);
			this.rbtScanLCMOnly.TabIndex = 19;
			this.rbtScanLCMOnly.TabStop = true;
			this.rbtScanLCMOnly.Text = "LCM Only";
			// 
			// rbtScanUVcut
			// 
			this.rbtScanUVcut.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbtScanUVcut.Location = new System.Drawing.Point(295, 330);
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
			this.groupBoxScanOptions.Location = new System.Drawing.Point(31, 215);
			this.groupBoxScanOptions.Name = "groupBoxScanOptions";
			this.groupBoxScanOptions.Size = new System.Drawing.Size(449, 92);
			this.groupBoxScanOptions.TabIndex = 16;
			this.groupBoxScanOptions.TabStop = false;
			this.groupBoxScanOptions.Text = "Analysis Options";
			// 
			// checkBoxScanDoPixel
			// 
			this.checkBoxScanDoPixel.Enabled = false;
			this.checkBoxScanDoPixel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxScanDoPixel.Location = new System.Drawing.Point(152, 16);
			this.checkBoxScanDoPixel.Name = "checkBoxScanDoPixel";
			this.checkBoxScanDoPixel.Size = new System.Drawing.Size(152, 24);
			this.checkBoxScanDoPixel.TabIndex = 17;
			this.checkBoxScanDoPixel.Text = "Run Pixel Analysis";
			// 
			// checkBoxScanDoSubImage
			// 
			this.checkBoxScanDoSubImage.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxScanDoSubImage.Location = new System.Drawing.Point(152, 37);
			this.checkBoxScanDoSubImage.Name = "checkBoxScanDoSubImage";
			this.checkBoxScanDoSubImage.Size = new System.Drawing.Size(152, 24);
			this.checkBoxScanDoSubImage.TabIndex = 15;
			this.checkBoxScanDoSubImage.Text = "Run Texture Analysis";
			// 
			// checkBoxScanDoObject
			// 
			this.checkBoxScanDoObject.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxScanDoObject.Location = new System.Drawing.Point(152, 58);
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
			this.groupBoxScanSelect.Location = new System.Drawing.Point(31, 19);
			this.groupBoxScanSelect.Name = "groupBoxScanSelect";
			this.groupBoxScanSelect.Size = new System.Drawing.Size(449, 74);
			this.groupBoxScanSelect.TabIndex = 15;
			this.groupBoxScanSelect.TabStop = false;
			this.groupBoxScanSelect.Text = "Step 1: Select Analysis File";
			// 
			// cbxScanTrainingFiles
			// 
			this.cbxScanTrainingFiles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxScanTrainingFiles.ImeMode = System.Windows.Forms.ImeMode.On;
			this.cbxScanTrainingFiles.Location = new System.Drawing.Point(14, 38);
			this.cbxScanTrainingFiles.Name = "cbxScanTrainingFiles";
			this.cbxScanTrainingFiles.Size = new System.Drawing.Size(418, 21);
			this.cbxScanTrainingFiles.TabIndex = 1;
			this.toolTip1.SetToolTip(this.cbxScanTrainingFiles, "Select a saved analysis file, or <Create New> to create a new training file.");
			this.cbxScanTrainingFiles.SelectedIndexChanged += new System.EventHandler(this.cbxScanTrainingFiles_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label1.Location = new System.Drawing.Point(19, 20);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(71, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Analysis File:";
			// 
			// buttonScanCombine
			// 
			this.buttonScanCombine.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonScanCombine.Location = new System.Drawing.Point(360, 37);
			this.buttonScanCombine.Name = "buttonScanCombine";
			this.buttonScanCombine.Size = new System.Drawing.Size(72, 23);
			this.buttonScanCombine.TabIndex = 8;
			this.buttonScanCombine.Text = "Combine";
			this.toolTip1.SetToolTip(this.buttonScanCombine, "Combine selected analysis files.");
			this.buttonScanCombine.Visible = false;
			// 
			// groupBoxDetection
			// 
			this.groupBoxDetection.Controls.Add(this.checkBoxGetHoles);
			this.groupBoxDetection.Controls.Add(this.textBoxScanMaxROIArea);
			this.groupBoxDetection.Controls.Add(this.textBoxScanMaxROI);
			this.groupBoxDetection.Controls.Add(this.label19);
			this.groupBoxDetection.Controls.Add(this.label20);
			this.groupBoxDetection.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBoxDetection.Location = new System.Drawing.Point(31, 108);
			this.groupBoxDetection.Name = "groupBoxDetection";
			this.groupBoxDetection.Size = new System.Drawing.Size(449, 87);
			this.groupBoxDetection.TabIndex = 2;
			this.groupBoxDetection.TabStop = false;
			this.groupBoxDetection.Text = "Step 2: Detection Parameters";
			// 
			// checkBoxGetHoles
			// 
			this.checkBoxGetHoles.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxGetHoles.Location = new System.Drawing.Point(48, 48);
			this.checkBoxGetHoles.Name = "checkBoxGetHoles";
			this.checkBoxGetHoles.TabIndex = 11;
			this.checkBoxGetHoles.Text = "Retrieve holes?";
			// 
			// textBoxScanMaxROIArea
			// 
			this.textBoxScanMaxROIArea.Location = new System.Drawing.Point(304, 22);
			this.textBoxScanMaxROIArea.Name = "textBoxScanMaxROIArea";
			this.textBoxScanMaxROIArea.Size = new System.Drawing.Size(72, 20);
			this.textBoxScanMaxROIArea.TabIndex = 10;
			this.textBoxScanMaxROIArea.Text = "0";
			// 
			// textBoxScanMaxROI
			// 
			this.textBoxScanMaxROI.Location = new System.Drawing.Point(111, 22);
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
			this.label19.Location = new System.Drawing.Point(48, 24);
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
			this.label20.Location = new System.Drawing.Point(194, 24);
			this.label20.Name = "label20";
			this.label20.Size = new System.Drawing.Size(111, 16);
			this.label20.TabIndex = 7;
			this.label20.Text = "Max ROI Area (um2):";
			this.toolTip1.SetToolTip(this.label20, "Maximum area for ROI (regions of interest).");
			// 
			// buttonScan
			// 
			this.buttonScan.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonScan.Location = new System.Drawing.Point(184, 337);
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
			this.groupBoxScanArea.Location = new System.Drawing.Point(31, 120);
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
			// tabPageTiledImage
			// 
			this.tabPageTiledImage.Controls.Add(this.buttonRegionsHarvest);
			this.tabPageTiledImage.Controls.Add(this.buttonRegionsCopyCG);
			this.tabPageTiledImage.Controls.Add(this.groupBoxTileRegionsStatus);
			this.tabPageTiledImage.Controls.Add(this.panelRegions);
			this.tabPageTiledImage.Controls.Add(this.panelTiledImage);
			this.tabPageTiledImage.Location = new System.Drawing.Point(4, 22);
			this.tabPageTiledImage.Name = "tabPageTiledImage";
			this.tabPageTiledImage.Size = new System.Drawing.Size(538, 417);
			this.tabPageTiledImage.TabIndex = 3;
			this.tabPageTiledImage.Text = " Tiled Image & Regions ";
			this.tabPageTiledImage.ToolTipText = "Display the acquired tiled image.";
			this.tabPageTiledImage.Visible = false;
			// 
			// buttonRegionsHarvest
			// 
			this.buttonRegionsHarvest.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonRegionsHarvest.Location = new System.Drawing.Point(85, 373);
			this.buttonRegionsHarvest.Name = "buttonRegionsHarvest";
			this.buttonRegionsHarvest.Size = new System.Drawing.Size(64, 23);
			this.buttonRegionsHarvest.TabIndex = 1;
			this.buttonRegionsHarvest.Text = "Harvest";
			this.toolTip1.SetToolTip(this.buttonRegionsHarvest, "Harvest all the selected items in all tiles.");
			this.buttonRegionsHarvest.Click += new System.EventHandler(this.buttonRegionsHarvest_Click);
			// 
			// buttonRegionsCopyCG
			// 
			this.buttonRegionsCopyCG.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonRegionsCopyCG.Location = new System.Drawing.Point(8, 373);
			this.buttonRegionsCopyCG.Name = "buttonRegionsCopyCG";
			this.buttonRegionsCopyCG.Size = new System.Drawing.Size(72, 23);
			this.buttonRegionsCopyCG.TabIndex = 7;
			this.buttonRegionsCopyCG.Text = "Copy Items";
			this.toolTip1.SetToolTip(this.buttonRegionsCopyCG, "Copy all the selected items in all tiles to the active capture group.");
			this.buttonRegionsCopyCG.Click += new System.EventHandler(this.buttonRegionsCopyCG_Click);
			// 
			// groupBoxTileRegionsStatus
			// 
			this.groupBoxTileRegionsStatus.Controls.Add(this.buttonTileStop);
			this.groupBoxTileRegionsStatus.Controls.Add(this.labelTiledTime);
			this.groupBoxTileRegionsStatus.Controls.Add(this.labelTiledLeft);
			this.groupBoxTileRegionsStatus.Controls.Add(this.labelTiledTotal);
			this.groupBoxTileRegionsStatus.Controls.Add(this.label4);
			this.groupBoxTileRegionsStatus.Controls.Add(this.label3);
			this.groupBoxTileRegionsStatus.Controls.Add(this.label2);
			this.groupBoxTileRegionsStatus.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBoxTileRegionsStatus.Location = new System.Drawing.Point(8, 285);
			this.groupBoxTileRegionsStatus.Name = "groupBoxTileRegionsStatus";
			this.groupBoxTileRegionsStatus.Size = new System.Drawing.Size(224, 72);
			this.groupBoxTileRegionsStatus.TabIndex = 4;
			this.groupBoxTileRegionsStatus.TabStop = false;
			this.groupBoxTileRegionsStatus.Text = "Tiled Scan Status";
			// 
			// buttonTileStop
			// 
			this.buttonTileStop.BackColor = System.Drawing.SystemColors.Control;
			this.buttonTileStop.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonTileStop.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonTileStop.ForeColor = System.Drawing.Color.Snow;
			this.buttonTileStop.Location = new System.Drawing.Point(174, 42);
			this.buttonTileStop.Name = "buttonTileStop";
			this.buttonTileStop.Size = new System.Drawing.Size(40, 23);
			this.buttonTileStop.TabIndex = 6;
			this.buttonTileStop.Text = "Abort";
			this.buttonTileStop.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.toolTip1.SetToolTip(this.buttonTileStop, "Abort the scan or harvest process.");
			this.buttonTileStop.Click += new System.EventHandler(this.buttonTileStop_Click);
			// 
			// labelTiledTime
			// 
			this.labelTiledTime.AutoSize = true;
			this.labelTiledTime.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelTiledTime.Location = new System.Drawing.Point(88, 48);
			this.labelTiledTime.Name = "labelTiledTime";
			this.labelTiledTime.Size = new System.Drawing.Size(14, 16);
			this.labelTiledTime.TabIndex = 5;
			this.labelTiledTime.Text = "...";
			// 
			// labelTiledLeft
			// 
			this.labelTiledLeft.AutoSize = true;
			this.labelTiledLeft.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelTiledLeft.Location = new System.Drawing.Point(184, 24);
			this.labelTiledLeft.Name = "labelTiledLeft";
			this.labelTiledLeft.Size = new System.Drawing.Size(10, 16);
			this.labelTiledLeft.TabIndex = 4;
			this.labelTiledLeft.Text = "0";
			// 
			// labelTiledTotal
			// 
			this.labelTiledTotal.AutoSize = true;
			this.labelTiledTotal.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelTiledTotal.Location = new System.Drawing.Point(88, 24);
			this.labelTiledTotal.Name = "labelTiledTotal";
			this.labelTiledTotal.Size = new System.Drawing.Size(10, 16);
			this.labelTiledTotal.TabIndex = 3;
			this.labelTiledTotal.Text = "0";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label4.Location = new System.Drawing.Point(24, 48);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(51, 16);
			this.label4.TabIndex = 2;
			this.label4.Text = "Time left:";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label3.Location = new System.Drawing.Point(120, 24);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(50, 16);
			this.label3.TabIndex = 1;
			this.label3.Text = "Tiles left:";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label2.Location = new System.Drawing.Point(24, 24);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(60, 16);
			this.label2.TabIndex = 0;
			this.label2.Text = "Total Tiles:";
			// 
			// panelRegions
			// 
			this.panelRegions.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelRegions.Controls.Add(this.buttonRegionUnSel);
			this.panelRegions.Controls.Add(this.buttonRegionSelAll);
			this.panelRegions.Controls.Add(this.label31);
			this.panelRegions.Controls.Add(this.label29);
			this.panelRegions.Controls.Add(this.checkedListBoxRegions);
			this.panelRegions.Controls.Add(this.label22);
			this.panelRegions.Location = new System.Drawing.Point(251, 7);
			this.panelRegions.Name = "panelRegions";
			this.panelRegions.Size = new System.Drawing.Size(280, 398);
			this.panelRegions.TabIndex = 1;
			// 
			// buttonRegionUnSel
			// 
			this.buttonRegionUnSel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonRegionUnSel.Location = new System.Drawing.Point(92, 359);
			this.buttonRegionUnSel.Name = "buttonRegionUnSel";
			this.buttonRegionUnSel.Size = new System.Drawing.Size(80, 23);
			this.buttonRegionUnSel.TabIndex = 6;
			this.buttonRegionUnSel.Text = "UnSelect All";
			this.toolTip1.SetToolTip(this.buttonRegionUnSel, "Unselect all the items in the current tile.");
			this.buttonRegionUnSel.Click += new System.EventHandler(this.buttonRegionUnSel_Click);
			// 
			// buttonRegionSelAll
			// 
			this.buttonRegionSelAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonRegionSelAll.Location = new System.Drawing.Point(11, 359);
			this.buttonRegionSelAll.Name = "buttonRegionSelAll";
			this.buttonRegionSelAll.Size = new System.Drawing.Size(73, 23);
			this.buttonRegionSelAll.TabIndex = 5;
			this.buttonRegionSelAll.Text = " Select All ";
			this.toolTip1.SetToolTip(this.buttonRegionSelAll, "Select all the items in the current tile.");
			this.buttonRegionSelAll.Click += new System.EventHandler(this.buttonRegionSelAll_Click);
			// 
			// label31
			// 
			this.label31.AutoSize = true;
			this.label31.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label31.Location = new System.Drawing.Point(160, 8);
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
			this.checkedListBoxRegions.Size = new System.Drawing.Size(256, 319);
			this.checkedListBoxRegions.TabIndex = 0;
			this.checkedListBoxRegions.SelectedIndexChanged += new System.EventHandler(this.checkedListBoxRegions_SelectedIndexChanged);
			// 
			// label22
			// 
			this.label22.AutoSize = true;
			this.label22.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label22.Location = new System.Drawing.Point(24, 8);
			this.label22.Name = "label22";
			this.label22.Size = new System.Drawing.Size(47, 16);
			this.label22.TabIndex = 2;
			this.label22.Text = "Location";
			// 
			// panelTiledImage
			// 
			this.panelTiledImage.AutoScroll = true;
			this.panelTiledImage.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelTiledImage.Controls.Add(this.pictureBoxTiledImage);
			this.panelTiledImage.Location = new System.Drawing.Point(8, 8);
			this.panelTiledImage.Name = "panelTiledImage";
			this.panelTiledImage.Size = new System.Drawing.Size(240, 270);
			this.panelTiledImage.TabIndex = 3;
			// 
			// pictureBoxTiledImage
			// 
			this.pictureBoxTiledImage.BackColor = System.Drawing.SystemColors.ControlDark;
			this.pictureBoxTiledImage.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pictureBoxTiledImage.Location = new System.Drawing.Point(0, 0);
			this.pictureBoxTiledImage.Name = "pictureBoxTiledImage";
			this.pictureBoxTiledImage.Size = new System.Drawing.Size(236, 264);
			this.pictureBoxTiledImage.TabIndex = 14;
			this.pictureBoxTiledImage.TabStop = false;
			this.pictureBoxTiledImage.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxTiledImage_MouseDown);
			// 
			// labelFormHelp
			// 
			this.labelFormHelp.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.labelFormHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelFormHelp.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelFormHelp.Location = new System.Drawing.Point(520, 37);
			this.labelFormHelp.Name = "labelFormHelp";
			this.labelFormHelp.Size = new System.Drawing.Size(15, 21);
			this.labelFormHelp.TabIndex = 19;
			this.labelFormHelp.Text = "?";
			this.labelFormHelp.Click += new System.EventHandler(this.labelFormHelp_Click);
			// 
			// panelSlideOverviewNotes
			// 
			this.panelSlideOverviewNotes.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelSlideOverviewNotes.Controls.Add(this.labelSlideOverview1);
			this.panelSlideOverviewNotes.Location = new System.Drawing.Point(8, 355);
			this.panelSlideOverviewNotes.Name = "panelSlideOverviewNotes";
			this.panelSlideOverviewNotes.Size = new System.Drawing.Size(263, 53);
			this.panelSlideOverviewNotes.TabIndex = 24;
			// 
			// labelSlideOverview1
			// 
			this.labelSlideOverview1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelSlideOverview1.Location = new System.Drawing.Point(4, 6);
			this.labelSlideOverview1.Name = "labelSlideOverview1";
			this.labelSlideOverview1.Size = new System.Drawing.Size(256, 40);
			this.labelSlideOverview1.TabIndex = 24;
			this.labelSlideOverview1.Text = "labelSlideOverview1";
			// 
			// XTAutoScanTiledSetting
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(558, 456);
			this.Controls.Add(this.labelFormHelp);
			this.Controls.Add(this.tabControl1);
			this.KeyPreview = true;
			this.Name = "XTAutoScanTiledSetting";
			this.Text = "Tiled AutoScanXT Settings";
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.XTAutoScanTiledSetting_KeyPress);
			this.Load += new System.EventHandler(this.XTAutoScanTiledSetting_Load);
			this.tabControl1.ResumeLayout(false);
			this.tabPageSlideOverview.ResumeLayout(false);
			this.groupBoxAreaType.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.panelSlideOverview.ResumeLayout(false);
			this.panelRoadmap1.ResumeLayout(false);
			this.tabPageScan.ResumeLayout(false);
			this.panelScan.ResumeLayout(false);
			this.groupBoxScanOptions.ResumeLayout(false);
			this.groupBoxScanSelect.ResumeLayout(false);
			this.groupBoxDetection.ResumeLayout(false);
			this.groupBoxScanArea.ResumeLayout(false);
			this.tabPageTiledImage.ResumeLayout(false);
			this.groupBoxTileRegionsStatus.ResumeLayout(false);
			this.panelRegions.ResumeLayout(false);
			this.panelTiledImage.ResumeLayout(false);
			this.panelSlideOverviewNotes.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Releases the preview bitmap and the tiled form. On the instrument it clears the
		/// AutoScanOpened flag and deletes every drawing item of the scan's capture group, so those
		/// items do not remain after the dialog.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				if(pictureBoxTiledImage.Image != null)
				{
					pictureBoxTiledImage.Image.Dispose();
				}
				if(XAF != null)
				{
					// Force this form to close itself and free XAF resources.
					this.Owner = null;
					XAF.Close();
				}
				if(api != null)
				{
					api.AutoScanOpened = false;
					api.captureGroup.DeleteAllItemsInGroup(AutoScanGroupIndex);
				}
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// Refuses to close while a scan or harvest runs, because the worker threads still use this
		/// form's controls and fields.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			if(_ProcessRunning == true)
			{
				e.Cancel = true;
				return;
			}
			base.OnClosing(e);
		}
		/// <summary>
		/// KeyPreview is on, so Escape reaches here whichever control has focus; it raises the
		/// abort flag that the loops poll and also forwards Escape to the main form.
		/// </summary>
		private void XTAutoScanTiledSetting_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if(e.KeyChar == 27)  // Escape key
			{
				UserEscaped = true;
				api.GiveKeyToMainform(Keys.Escape);
				e.Handled = true;
			}
		}
		
		/// <summary>
		/// Loads the overview first, so the roadmap has its image and cap position before it is
		/// painted, then puts the two-step guidance in the notes panel.
		/// </summary>
		private void XTAutoScanTiledSetting_Load(object sender, System.EventArgs e)
		{
			GetOverviewDefinition();

			string mes = "Step 1. Define the area to be scanned (Whole Cap,\n" +
				"\t Select Area)\n";
			mes += "Step 2. Move to the Scan tab to continue analysis.";
			labelSlideOverview1.Text = mes;
		}

		/// <summary>
		/// Read-only views of the running flags; inside the class they change only through the Set
		/// methods and ActionCallback.
		/// </summary>
		public bool ProcessRunning {get{return _ProcessRunning;}}
		public bool AutoScanTileRunning {get{return _AutoScanTileRunning;}}
		public bool HarvestTileRunning {get{return _HarvestTileRunning;}}
		public bool LCMOnlyChecked {get{return _LCMOnlyChecked;}}
		public bool GetRegionHoles {get{return checkBoxGetHoles.Checked;}}
		public bool DialogClosed {get{return _DialogClosed;}}
		public float AreaScale {get{return _AreaScale;} set { _AreaScale = value; }}

		/// <summary>
		/// ALLRegionsFound is every tile's micron copies; RegionsFound is the classifier's own
		/// list, which holds only the last tile and is emptied when the next classification starts.
		/// </summary>
		public ArrayList ALLRegionsFound{get{return AllTilesRegions;}}
		public ArrayList RegionsFound {get {return oManaged.regions;}}
		public int FirstRegionOfTile {get {return _FirstRegionOfTile;}}
		public int LastRegionOfTile {get {return _LastRegionOfTile;}}

		#region AutoScanXT Methods 
		// AutoScanXT methods 
		private void api_UpdateAutoScanOverview(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Fetches the overview image and its geometry. On success it replaces the roadmap image
		/// only when one is returned, sizes the picture box to the overview and caps the scrolling
		/// panel at 320 pixels high, so a 480 by 500 overview shows in a 320 high panel that
		/// scrolls.
		/// </summary>
		private void GetOverviewDefinition()
		{
			if(api != null)
			{
				Image overviewimage = null;
				Size overviewSize = Size.Empty;
				RectangleF capStagePos = RectangleF.Empty;
				float ovWidth = 1.0f, ovHeight = 1.0f;
				if(api.GetOverviewDefinition(ref activeSlideID, ref overviewimage, 
					ref overviewSize, ref ovWidth, ref ovHeight, 
					ref activeCapID, ref capStagePos))
				{
					if(overviewimage != null)
						pictureBoxRoadmap1.Image = overviewimage;
					pictureBoxRoadmap1.Size = overviewSize;
					panelRoadmap1.Height = overviewSize.Height > 320 ? 320 : overviewSize.Height;
					CapStagePos = capStagePos;
					ovMicronPerPixelX = ovWidth;
					ovMicronPerPixelY = ovHeight;
					// get the slide dimensions
					api.GetSlideMicronPosition(activeSlideID, ref SlideRect);
				}
			}
		}
		/// <summary>
		/// Fetches the slide border, video box and cap location in overview pixels for painting;
		/// without api or on a failed call the previous rectangles stay, and it returns true in
		/// every case.
		/// </summary>
		private bool GetOverviewItems()
		{
			int vidWidth = 0;
			Rectangle slideBorder = Rectangle.Empty;
			Rectangle videoBox = Rectangle.Empty;
			Rectangle capLocation = Rectangle.Empty;
			
			if(api != null)
			{
				int width = 1;
				if(api.GetOverviewItems(ref vidWidth, ref slideBorder, 
					ref videoBox, ref capLocation, ref width))
				{
					SlideBorder = slideBorder;
					CapLocation = capLocation;
					VideoBox = videoBox;
				}
			}
			return true;
		}

		/// <summary>
		/// Plain setters: the flags are written from both the UI thread and worker threads and are
		/// read in polling loops.
		/// </summary>
		private void SetProcessRunning(bool newState)
		{
			this._ProcessRunning = newState;
		}
		private void SetAutoScanTileRunning(bool newState)
		{
			this._AutoScanTileRunning = newState;
		}
		private void SetHarvestTileRunning(bool newState)
		{
			this._HarvestTileRunning = newState;
		}
		#endregion

		#region Xtal and VMS form help message
		/// <summary>
		/// Shows help for the selected tab in a non-fading dialog at (18, 18); each known tab sets
		/// its own height and text, and the default text stays only if none of them is selected.
		/// </summary>
		private void labelFormHelp_Click(object sender, EventArgs e)
		{
			Point pt = new Point(18, 18);
			Size sz = new Size(325, 275);
			string title = "AutoScanXT Settings";
			string mesg = "Message text for settings pages";

			if(this.tabControl1.SelectedTab == this.tabPageScan)
			{
				sz = new Size(325, 330);
				title = "AutoScanXT Settings: Scan page";
				mesg = "Steps for setting up to run autoscan analysis:";
				mesg += "\n\nStep 1: Select the analysis file to be used.";
				mesg += "\nIf the selected analysis file has been setup for Texture and/or Morphology ";
				mesg += "analysis, you will have the option to skip those analysis in the ";
				mesg += "Analysis Options section. Pixel analysis is mandatory. ";
				mesg += "\n<Create New> You may go into the \"Learn\" mode by selecting this. ";
				mesg += "You can then go through the process to setup a new analysis file.";

				mesg += "\n\nStep 2: Specify additional detection parameters for the maximum ";
				mesg += "number of objects and/or area. Set a value of 0 to bypass the specific parameter.";

				mesg += "\n\nStep 3: Finally, hit the Scan button to run the autoscan analysis.";

				mesg += "\n\nNote: Use the Open image button to open another image.";
			}
			else if(this.tabControl1.SelectedTab == this.tabPageSlideOverview)
			{
				sz = new Size(325, 195);
				title = "Tiled AutoScanXT Settings: Slide Overview page";
				mesg = "This page displays the overview of the current slide.";
				mesg += "\n\nStep 1: Draw a rectangle on the area of the slide that you want to acquire for scanning.";
				mesg += "\n\nStep 2: Go to the Scan page, then check Selected Area in the Tile Selection group.";
				mesg += "\n\nStep 3: Then click the Scan button to start the autoscan process.";
			}
			else if(this.tabControl1.SelectedTab == this.tabPageTiledImage)
			{
				sz = new Size(325, 105);
				title = "Tiled AutoScanXT Settings: Tiled Image page";
				mesg = "This page displays the stitched tile image.";
				mesg += "\n\nClick on a cell on the grid to display the full image of the selected tile.";
			}
			api.ShowNonFadingDialog(title, mesg, pt, sz, null, pt, this);
		}
		#endregion

		#region Image and stage coordinate conversions
		/// <summary>
		/// Inverse of PixelPointToMicrons, truncated toward zero: with ImageX 1000 and ImageScale
		/// 0.5, X 1010.3 gives (1010.3 - 1000) / 0.5 = 20.6, stored as pixel 20.
		/// </summary>
		private XTPoint MicronsToPixelPoint(PointF pf)
		{
			XTPoint xtp = new XTPoint(0, 0);
			xtp.x = (int)((pf.X - ImageX)/ ImageScale);
			xtp.y = (int)((pf.Y - ImageY)/ ImageScale);

			return xtp;
		}

		/// <summary>
		/// Pixel to micron with the open image's geometry: pixel x 20 at ImageScale 0.5 and ImageX
		/// 1000 gives 20 * 0.5 + 1000 = 1010.
		/// </summary>
		private PointF PixelPointToMicrons(XTPoint xtp)
		{
			
			PointF pt = new PointF(0, 0);
			pt.X = xtp.x * ImageScale + ImageX;
			pt.Y = xtp.y * ImageScale + ImageY;
			return pt;
		}

		/// <summary>
		/// Completion callback given to api.hardware.MoveStage; it only raises the flag that
		/// MoveStageAndFocus polls.
		/// </summary>
		private void MoveStageDone(hardwareState state)
		{
			StageMoveDone = true;
		}
		#endregion

		#region Callback (used heavily in Tiled AutoScanXT)
		/// <summary>
		/// Reports the end of a step: param1 &gt; 0 means success and is kept in ReturnStatus, and
		/// param2 &gt; 0 sets the step's running flag, else clears it. Every call in this class
		/// passes -1 as param2, so it clears the flag of the tile scan, of the tile harvest or, for
		/// any other action, of the process, releasing the matching WaitForProcessToEnd.
		/// </summary>
		private void ActionCallback(callbackAction action, float param1, float param2)
		{
			// Lets pending window messages run before the flag changes.
			System.Windows.Forms.Application.DoEvents();
			ReturnStatus = (param1 > 0) ? true : false;
			bool bParam2 = (param2 > 0) ? true : false;
			
			switch(action)
			{
				case callbackAction.AUTOSCANXT_TILE_SCAN:
					SetAutoScanTileRunning(bParam2);
					break;
				case callbackAction.AUTOSCANXT_TILE_HARVEST:
					SetHarvestTileRunning(bParam2);
					break;
				default:
					SetProcessRunning(bParam2);
					break;
			}
		}
		#endregion

		#region Tiled AutoScanXT UI methods
		/// <summary>
		/// Tiled AutoScanXT UI methods
		/// </summary>
		private void WaitForProcessToEnd(AutoScanSetPage asTrain)
		{
			// Blocks until the flag of the given step drops, waking every 50 ms and pumping
			// messages between checks; the cursor shows busy meanwhile and is restored after the
			// loop, since the catch only logs.
			System.Windows.Forms.Cursor origCursor = this.Cursor;
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			try
			{
				switch(asTrain)
				{
					case AutoScanSetPage.Scan:
						while(_AutoScanTileRunning == true)
						{
							System.Threading.Thread.Sleep(50);
							System.Windows.Forms.Application.DoEvents();
						}
						break;
					case AutoScanSetPage.Harvest:
						while(_HarvestTileRunning == true)
						{
							System.Threading.Thread.Sleep(50);
							System.Windows.Forms.Application.DoEvents();
						}
						break;
					default:
						while(_ProcessRunning == true)
						{
							System.Threading.Thread.Sleep(50);
							System.Windows.Forms.Application.DoEvents();
						}
						break;
				}
			}
			catch(Exception e)
			{
				api.UpdateStatusBarLog("AutoScanXT ProcessEnd Error: " + e.Message, null, null, null);
			}
			this.Cursor = origCursor;
		}
		#endregion

		#region Initialize class
		/// <summary>
		/// Initialize class
		/// </summary>
		private void CombineTrainFiles(ArrayList trainFiles, string newTrainFile)
		{
			oManaged.CombineFiles(trainFiles, newTrainFile);
		}

		/// <summary>
		/// Splits on any character of delimStr; String.Split returns at least one element, so the
		/// count is at least 1, for example 3 for "a.b.pxp" on ".".
		/// </summary>
		private int SplitFilename(string filePath, string delimStr, out string[] splitNames)
		{
			splitNames = null;
			char[]delimiter = delimStr.ToCharArray();
			splitNames = filePath.Split(delimiter);
			return splitNames.Length;
		}

		private string GetStudyFolder()
		{
			return api.files.StudyFolder;
		}

		private bool TabPageFound(System.Windows.Forms.TabPage tp)
		{
			bool found = false;
			for(int i=0; i < this.tabControl1.TabPages.Count; i++)
			{
				if(this.tabControl1.TabPages[i] == tp)
				{
					found = true;
					break;
				}
			}
			return found;
		}
		#endregion

		#region Events
		/// <summary>
		/// Events
		/// </summary>
		private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Entering the Scan tab rebuilds the analysis file list and reselects PixelTrainFile,
			// so files added since are listed; every tab change also tells XAF which page is
			// active.
			if(this.tabControl1.SelectedTab == this.tabPageScan)
			{
				this.FillTrainingFiles(PixelTrainFile);
				XAF.CurrentSettingPage = AutoScanSetPage.Scan;
				tabControl1.SelectedTab = tabPageScan;
			}
			else if(this.tabControl1.SelectedTab == this.tabPageSlideOverview)
			{
				XAF.CurrentSettingPage = AutoScanSetPage.SlideOverview;
			}
			else if(this.tabControl1.SelectedTab == this.tabPageTiledImage)
			{
				XAF.CurrentSettingPage = AutoScanSetPage.TiledImage;
			}
		}

		/// <summary>
		/// Only a cap id within 0 to 4 counts as a cap on the overview, the same test the paint
		/// handler uses to draw it; AutoSelectCapRegion then runs and the roadmap repaints.
		/// </summary>
		private void radioButtonWholeCap_CheckedChanged(object sender, System.EventArgs e)
		{
			if(radioButtonWholeCap.Checked && activeCapID >= 0 && activeCapID <=4)
			{
				AutoSelectCapRegion();
				pictureBoxRoadmap1.Invalidate();
			}
		}
		#endregion

		#region Scan page UI methods
		/// <summary>
		/// Scan page UI methods
		/// </summary>
		private void buttonScan_Click(object sender, System.EventArgs e)
		{
			// _ProcessRunning blocks a second start and is set here on the UI thread before any
			// thread exists; AutoScanSelectedArea clears it on its own early exits, and the scan
			// thread clears it through its early returns or AutoScanCleanUp.
			if(_ProcessRunning == true)
				return;
			SetProcessRunning(true);
			DisplayGroupBoxTitle("Tiled Scan Status");

			AutoScanSelectedArea();
		}

		/// <summary>
		/// Index 0 is the placeholder entry, so choosing it clears and disables all three analysis
		/// options; a real file resolves its parts in CheckTrainFiles.
		/// </summary>
		private void cbxScanTrainingFiles_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(cbxScanTrainingFiles.SelectedIndex > 0)
			{
				CheckTrainFiles(true);
			}
			else
			{
				this.checkBoxScanDoPixel.Checked = false;
				this.checkBoxScanDoPixel.Enabled = false;
				this.checkBoxScanDoSubImage.Checked = false;
				this.checkBoxScanDoSubImage.Enabled = false;
				this.checkBoxScanDoObject.Checked = false;
				this.checkBoxScanDoObject.Enabled = false;
			}
		}

		private void buttonScanCombine_Click(object sender, System.EventArgs e)
		{
			if(_ProcessRunning == true)
				return;

			AutoScanCombineTrainingFiles combineForm = new AutoScanCombineTrainingFiles(this.TrainingPath);
			combineForm.ShowDialog();

			string newfile = "newfile";
			string[] trainingFiles;
			string folder;
			if(combineForm.GetFiles(out newfile, out folder, out trainingFiles) == true)
			{
				ArrayList aFiles = new ArrayList();
				foreach(string s in trainingFiles)
					aFiles.Add(s);
				CombineTrainFiles(folder, aFiles, newfile, XTAutoScanTiledSetting.PIXEXT);
				CombineTrainFiles(folder, aFiles, newfile, XTAutoScanTiledSetting.SUBEXT);
				CombineTrainFiles(folder, aFiles, newfile, XTAutoScanTiledSetting.OBJEXT);

				FillTrainingFiles(PixelTrainFile);
			}
			combineForm.Dispose();
		}

		/// <summary>
		/// Opens a JPEG into XAF through OpenImageFile, which refreshes the image geometry that
		/// classification and conversions use; the button is hidden in the layout.
		/// </summary>
		private void buttonScanOpenImage_Click(object sender, System.EventArgs e)
		{
			if(_ProcessRunning == true)
				return;

			OpenFileDialog openFileDialog1 = new OpenFileDialog();
			openFileDialog1.Filter = "Image files [JPEG Only] (*.jpg)|*.jpg;*.jpeg";
			openFileDialog1.FilterIndex = 1;
			openFileDialog1.RestoreDirectory = true ;
			
			if(openFileDialog1.ShowDialog() == DialogResult.OK)
			{
				string strf = openFileDialog1.FileName;
				OpenImageFile(strf);
			}
		}
		#endregion

		#region Tiled AutoScanXT scan
		/// <summary>
		/// Tiled AutoScanXT scan
		/// </summary>
		private bool AutoScanSelectedArea()
		{
			// Radio states are copied here on the UI thread, before the worker starts.
			_LCMOnlyChecked = this.rbtScanLCMOnly.Checked;
			_UVCutChecked = this.rbtScanUVcut.Checked;
			// A value of 0 disables that limit. Text that is not a number is refused here with
			// the running flag cleared, as for the analysis file below.
			try
			{
				MaxROICount = Convert.ToInt32(textBoxScanMaxROI.Text);
				MaxROImicronSq = Convert.ToSingle(textBoxScanMaxROIArea.Text);
			}
			catch(Exception)
			{
				MessageBox.Show(this, "Please enter a number for the maximum ROI count and area.", 
					"Invalid Detection Parameter", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				SetProcessRunning(false);
				return false;
			}

			// The tiled page and XAF are shown before the file check, so a refused start still
			// leaves the tiled page selected.
			this.tabControl1.SelectedTab = tabPageTiledImage;
			XAF.Visible = true;
			
			// Specify the pixel training file to be sent to the Managed code.
			string trainfile = string.Format("{0}\\{1}", TrainingPath, PixelTrainFile);
			// PixelTrainFile is empty when no pixel part was found, which leaves a bare folder
			// path here that File.Exists reports as missing.
			if(System.IO.File.Exists(trainfile) == false)
			{
				MessageBox.Show(this, "Please select another analysis file.", 
					"Invalid Analysis File", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				SetProcessRunning(false);
				return false;
			}

			// The scan runs on a below-normal priority thread so the dialog stays responsive; this
			// method returns at once with _ProcessRunning still set.
			ProcessThread = new System.Threading.Thread(new ThreadStart(AutoScanSelectedAreaThr));
			ProcessThread.Priority = System.Threading.ThreadPriority.BelowNormal;
			ProcessThread.Start();
			return true;
		}
		private void AutoScanSelectedAreaThr()
		{
			// Without the active cap on the slide, whole-cap mode or ScanWithinCapOnly ends the
			// scan here with only the running flag cleared; a selected area is scanned anyway.
			bool areaIsWholeCap = this.radioButtonWholeCap.Checked;

			// Check if cap is placed on stage
			bool ActiveCapOnSlide = api.ActiveCapOnSlide();
			if(ActiveCapOnSlide == false)
			{
				if(this.ScanWithinCapOnly || areaIsWholeCap)  
				{
					SetProcessRunning(false);
					return;
				}
			}
			// Check if Whole Cap selected
			if(areaIsWholeCap)
			{
				AutoSelectCapRegion();
			}
			// Check if no tile selection made
			PointF scanP0 = PointF.Empty, scanP1 = PointF.Empty;
			int cols = 0, rows = 0;
			float deltax = 0, deltay = 0;
			// GetSelectedAreaInfo turns the band's two points into corner positions scanP0 and
			// scanP1, the tile counts and the step between tiles; a false return ends the scan
			// before any record is written.
			if(api.GetSelectedAreaInfo(activeSlideID, selectionStartPoint, selectionLastPoint, 
				ref scanP0, ref scanP1, false, ref cols, ref rows, ref deltax, ref deltay) == false)
			{
				SetProcessRunning(false);
				return;
			}
			
			// Tiled AutoScanXT scan
			InitializeAutoScanSerializer(scanP0, scanP1, cols, rows, deltax, deltay,
				selectionStartPoint, selectionLastPoint);

			// Start the scan
			System.Windows.Forms.Cursor origCursor = this.Cursor;
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			instrumentDelegate stageDelg = new instrumentDelegate(MoveStageDone);
			// Tiles are saved as BMP; AutoScanCleanUp restores the previous extension when it
			// restarts the heartbeat.
			api.image.ImageFileExtension = imageFileExtensions.BMP;

			ImagePropValues iVal = api.GetImagePropValues();
			// The square of the scale converts the area limit: with scale 0.5 and a limit of 1000,
			// DoPixelClassification passes 1000 / 0.25 = 4000 as the pixel size limit.
			XAFAreaScale = iVal.scale * iVal.scale;
			#region Tiled AutoScanXT image acquisition
			// Create the tiled image
			SetTiledImageDimensions(cols, rows);
			// One pixel is added so the last grid line, drawn at TileCols * TileW, falls inside
			// the bitmap: 4 columns by 3 rows of 50 by 35 give a 201 by 106 bitmap.
			int previewWidth = TileCols * TileW + 1;
			int previewHeight = TileRows * TileH + 1;
			// The previous preview bitmap is disposed before it is replaced, to release its GDI
			// handle. This runs on the scan thread, so the picture box is changed through Invoke.
			this.Invoke((MethodInvoker)delegate
			{
				if(pictureBoxTiledImage.Image != null)
					pictureBoxTiledImage.Image.Dispose();
				pictureBoxTiledImage.Width = previewWidth + 5;
				pictureBoxTiledImage.Height = previewHeight + 5;
				pictureBoxTiledImage.Image = new Bitmap(previewWidth, previewHeight);
			});

			float posx, posy;
			int curRow = 0, prevRow = -1, prevCol = -1;
			
			// afLastZPos seeds the autofocus of each next tile; afLastTileZPos holds the focus of
			// the tile whose analysis is still pending, so that value is stored with that tile and
			// not with the next.
			float afLastZPos = 1000;
			float afNewZPos = 0;
			float afLastTileZPos = 0;
			float afTileZPos = 0;

			int scansdone = 0, scansToGo = 0, tilesToGo = 0;

			// Time the scan
			estTimer.Start();
			// LastTileTime restarts with the timer, so the first tile's time is measured from the
			// start of the scan.
			LastTileTime = 0;
			double elapsedTime, estTileScanTime = 0, estTotalScanTime = 0;
			DisplayTotalTiles(cols * rows);
			// The heartbeat is stopped for the scan; every exit after this point goes through
			// AutoScanCleanUp, which restarts it, while the early returns above come before it.
			api.hardware.StopCCUHeartBeat();
			this.UserEscaped = false;
			api.captureGroup.DeleteAllItemsInGroup(AutoScanGroupIndex); // Clear all drawings in this group.
			// Old regions go with the old drawing items, so indices in AllTilesRegions start again
			// at 0 and match this scan's record.
			AllTilesRegions.Clear();

			for(int col=0; col < cols; col++)
			{
				// logic to reduce stage moves
				posx = scanP0.X + (col * deltax);
				// Serpentine order to shorten stage moves: even columns run top to bottom, odd
				// ones bottom to top, so with 3 rows column 1 visits rows 2, 1, 0.
				bool topToBottom = (col % 2 == 0) ? true : false;
				for(int i=0; i < rows; i++)
				{
					curRow = (topToBottom) ? i : rows - i - 1;

					posy = scanP0.Y + (curRow * deltay);

					// Move stage to the tile center and autofocus
					string errorstr;
					// The stage goes to the tile centre, half a step in from its corner, while the
					// previous tile may still be classifying; that tile's results are collected
					// only after this move and focus.
					if(MoveStageAndFocus(posx + 0.5f * deltax, posy + 0.5f * deltay, stageDelg, out errorstr, afLastZPos, 
						out afNewZPos, out afTileZPos) == false)
					{
						AutoScanCleanUp(false, true, false, true, origCursor);
						return;
					}
					// Pipelining: the previous tile's analysis ran during the move and focus just
					// done; waiting here records it with its own focus value before the Z
					// variables are overwritten below.
					if(prevCol != -1 || prevRow != -1)
					{
						// Analyze the image of previous tile taken. 
						WaitForCurrentTile(prevCol, prevRow, afLastTileZPos);
					}
					afLastZPos = afNewZPos;
					afLastTileZPos = afTileZPos;
					
					// Abort is checked after the previous tile is recorded, so its results are
					// kept; this clean up also clears Escape and saves the record as not
					// completed.
					if(api.DidUserAbortOperation() || this.UserEscaped == true)
					{
						AutoScanCleanUp(false, true, true, true, origCursor);
						return;
					}
					// Acquire the image and save it to the image folder.
					bool analyzeTile = false;
					// The tile image is tagged with the tile's corner position, not the centre the
					// stage moved to.
					iVal.stagex = posx;
					iVal.stagey = posy;
					if(AcquireTileImage(col, curRow, iVal, out analyzeTile, out scansdone, out scansToGo,
						out tilesToGo) == false)
					{
						AutoScanCleanUp(false, true, false, true, origCursor);
						return;
					}
					// CurrentCol and CurrentRow follow the scan, so the region list and grid
					// clicks refer to this tile.
					CurrentCol = prevCol = col;
					CurrentRow = prevRow = curRow;

					// Display the acquired image
					OpenImageFile(ImageFilename);
					// OpenImageFile above loaded the tile into XAF and refreshed the geometry used
					// by classification and micron conversion; the grid then marks this tile.
					DrawGridImage(prevCol, prevRow, null);
					DisplayTilesLeft(tilesToGo);

					#region Display startimated remaining time
					// From the third scan on: with 90 s elapsed after 3 scans each takes 30 s, and
					// 10 scans to go show 300 s, displayed as 5 min.
					if(scansdone > 2)
					{
						// On the 3rd scan start estimating scan time.
						elapsedTime = estTimer.GetElapsedTime();
						estTileScanTime = elapsedTime / scansdone;
						estTotalScanTime = estTileScanTime * scansToGo;
						DisplayTimeLeft((float)estTotalScanTime);
					}
					#endregion

					// The region count before this tile's classification becomes its first region
					// index when WaitForCurrentTile records it; a tile the record marks as not to
					// analyse starts no classification.
					TotalRegionsFound = AllTilesRegions.Count;
					if(analyzeTile)
						DoAutoScanClassification();

					System.Windows.Forms.Application.DoEvents();
				}
			}
			// After the loop the last tile is still pending; it is recorded here, and this is the
			// one path that marks the record completed before saving it.
			if(prevCol != -1 || prevRow != -1)
			{
				// Analyze the image of previous tile taken. 
				WaitForCurrentTile(prevCol, prevRow, afLastTileZPos);
				TotalRegionsFound = AllTilesRegions.Count;
				DrawGridImage(prevCol, prevRow, null);
				this.TiledAutoScan.Completed = (int)Completed.Yes;
				SerializeAutoScanXMLFile();
			}
			// Normal exit: heartbeat restarted, Escape left as is and no second save, since the
			// record was saved just above whenever any tile was scanned.
			AutoScanCleanUp(false, true, false, false, origCursor);
			#endregion
		}
		/// <summary>
		/// Waits for the tile's classification thread, draws its thumbnail into its grid cell, then
		/// records the tile's first region index, region count, time since the previous record and
		/// focus, marked selected; timer readings of 40 s and then 52 s store 12 s for the second
		/// tile.
		/// </summary>
		private bool WaitForCurrentTile(int col, int row, float afLastZPos)
		{
			if(_AutoScanTileRunning)
				WaitForProcessToEnd(AutoScanSetPage.Scan);
			int firstRegionIndex;
			int tileRegionCount = ProcessRegionsOfTile(col, row, out firstRegionIndex);
			// Display the Find Region Results
			double elapsed = estTimer.GetElapsedTime();
			float elapsedTileTime = (float)(elapsed - LastTileTime);
			LastTileTime = elapsed;
			TiledAutoScan.SetTileScanDetails(col, row, (int)Selected.Yes, firstRegionIndex, 
				tileRegionCount, elapsedTileTime, afLastZPos);
			return true;
		}
		/// <summary>
		/// The serializer names the file and says whether to analyse the tile and how many scans
		/// and tiles remain; the frame is grabbed with one retry, saved with the image properties
		/// and disposed, and a second null frame fails the scan.
		/// </summary>
		private bool AcquireTileImage(int col, int row, ImagePropValues imgVal, out bool AnalyzeTile,
			out int scansDone, out int scansLeft, out int tilesLeft)
		{
			// Acquire the image and save it to the image folder. 
			scansDone = scansLeft = tilesLeft = 0;
			AnalyzeTile = false;
			string imageFile = TiledAutoScan.GetTileFilename(col, row, ref AnalyzeTile, ref scansDone,
				ref scansLeft, ref tilesLeft);
	
			// Acquire/Save the image
			Bitmap iimg = api.SaveImage(0, 0);
			if(iimg == null)
				iimg = api.SaveImage(0, 0);
			if(iimg == null)
				return false;

			ImageFilename = ImageFolder + imageFile;
			api.image.SaveImageToFile(ImageFilename, iimg, imgVal);
			iimg.Dispose();
			return true;
		}
		/// <summary>
		/// Records the scan area as a rectangle from its two corners, so (1000, 2000) and (5000,
		/// 4000) give a 4000 by 2000 area, plus tile counts, step, cap position with a non-positive
		/// cap id stored as 0, the pixel file and both band points; the XML is saved at once, so a
		/// record exists before the first tile.
		/// </summary>
		private bool InitializeAutoScanSerializer(PointF scanP0, PointF scanP1, 
			int cols, int rows, float deltax, float deltay,
			Point startPoint, Point endPoint)
		{
			// Initialzie the AutoScanSerializer file
			RectangleF scanArea = new RectangleF(scanP0.X, scanP0.Y, scanP1.X - scanP0.X, scanP1.Y - scanP0.Y);
			Size tileSize = new Size(cols, rows);
			SizeF tileDiff = new SizeF(deltax, deltay);
			int capPosID = (activeCapID > 0) ? activeCapID : 0;
			PointF capMicronPos = new PointF(CapStagePos.X, CapStagePos.Y);
			float capSize = CapStagePos.Width;
			TiledAutoScan.Initialize(ref ScanName, this.PixelTrainFile,
				ImageFolder, scanArea, tileSize, tileDiff,  
				capPosID, capMicronPos, capSize,  
				startPoint, endPoint);
			SerializeAutoScanXMLFile();
			return true;
		}

		/// <summary>
		/// Starts a precise XY move with MoveStageDone as callback, then polls the flag every 50 ms
		/// for at most 200 rounds, about 10 s, and focuses either way; in simulation the flag is
		/// set at once. A refused move returns false before any focus.
		/// </summary>
		private bool MoveStageAndFocus(float x, float y, instrumentDelegate iDelegate,
			out string errormsg, float afLast, out float afNew, out float afNewZPos)
		{
			errormsg = "";
			
			// Move stage to column and row position
			afNew = afLast;
			afNewZPos = 0;
			StageMoveDone = false;
			if(api.hardware.MoveStage(stageMoveType.XYPrecise, x, 
				y, iDelegate, ref errormsg, true, true) == false)
			{
				return false;
			}
			if(api.Simulate())
				StageMoveDone = true;
			// Wait for stage move to end.
			for(int i=0; StageMoveDone==false && i < 200; i++) 
			{
				System.Windows.Forms.Application.DoEvents();
				System.Threading.Thread.Sleep(50);
			}
			// Autofocus to Good position.
			api.AutofocusFine(afLast, ref afNew, ref afNewZPos);
			System.Threading.Thread.Sleep(50);

			return true;
		}
		/// <summary>
		/// Draws the tile's thumbnail from XAF into its cell and returns the region count of the
		/// last classification, with accROIs set to the tile's first index in AllTilesRegions,
		/// taken from TotalRegionsFound.
		/// </summary>
		private int ProcessRegionsOfTile(int col, int row, out int accROIs)
		{
			DrawTileImage(col, row, XAF.GetTileImage());

			int regionsFound = MgdObjRegions.Count;
			accROIs = TotalRegionsFound;
			return regionsFound;
		}
		/// <summary>
		/// Common exit for the scan. It restarts the heartbeat, optionally clears Escape and saves
		/// the XML, and always clears both running flags so the UI unlocks. Only the end of the tile
		/// loop marks the scan completed, so an aborted or failed scan is saved as not completed.
		/// </summary>
		private bool AutoScanCleanUp(bool ret, bool startHB, bool clearESC, bool serlXML, 
			System.Windows.Forms.Cursor cur)
		{
			// startHB also restores the image file extension that the scan switched to BMP.
			if(startHB)
			{
				api.hardware.RestartCCUHeartBeat();
				api.image.RevertLastImageFileExtension();
			}
			// The label reads Aborted. only while the abort flag is set, so it is chosen before
			// clearESC resets that flag.
			string label = (this.UserEscaped) ? "Aborted." : "Completed.";
			DisplayTimeLeft(label);
			DisplayTilesLeft(0);
			if(clearESC)
			{
				api.ClearEscapeKey();
				this.UserEscaped = false;
			}
			if(serlXML)
			{
				this.TiledAutoScan.Completed = (int)Completed.No;
				SerializeAutoScanXMLFile();
			}
			SetProcessRunning(false);
			SetAutoScanTileRunning(false);
			this.Cursor = cur;
			return ret;
		}
		/// <summary>
		/// More than two columns or rows halves the cell size to keep the preview small: 2 by 2
		/// tiles give 100 by 70 cells, 3 by 1 gives 50 by 35.
		/// </summary>
		private void SetTiledImageDimensions(int cols, int rows)
		{
			TileCols = cols;
			TileRows = rows;
			if(cols > 2 || rows > 2)
			{
				TileW = 50; TileH = 35;
			}
			else
			{
				TileW = 100; TileH = 70;
			}

		}
		/// <summary>
		/// Opens the image in XAF and copies its geometry and load state only on success; on
		/// failure the previous values remain, so conversions keep using the last image.
		/// </summary>
		private void OpenImageFile(string imageFilename)
		{
			if(XAF.OpenImageFile(imageFilename))
			{
				this.ImageFilename = imageFilename;
				ASImageInfo = XAF.GetOpenedImageInfo();
				this.ImageValid = ASImageInfo.XTValidImage;
				this.ImageX = ASImageInfo.ImageX;
				this.ImageY = ASImageInfo.ImageY;
				this.ImageScale = ASImageInfo.ImageScale;
				this.ImageH = ASImageInfo.ImageH;
				this.ImageW = ASImageInfo.ImageW;
				this.ASImageLoaded = ASImageInfo.ASImageLoaded;
			}

		}
		/// <summary>
		/// Overwrites ImageFolder + ScanName + .xml with the whole TiledAutoScan object; failures
		/// are only logged, and the scan goes on without a saved record.
		/// </summary>
		private void SerializeAutoScanXMLFile()
		{
			try
			{
				string SerializationFilename = ImageFolder + this.ScanName + ".xml";
				// Serialize the registration information
				System.Xml.Serialization.XmlSerializer serializer = 
					new System.Xml.Serialization.XmlSerializer(typeof(FileManager.TiledAutoScanSerializer));
				using(System.IO.TextWriter textWriter = new System.IO.StreamWriter(SerializationFilename))
				{
					serializer.Serialize(textWriter, TiledAutoScan);
					textWriter.Close();
				}
			}
			catch(Exception e)
			{
				api.UpdateStatusBarLog("SerializeAutoScanXMLFile Error: " + e.Message, null, null, null);
			}
		}
		#endregion

		#region Scan Methods
		/// <summary>
		/// Scan Methods
		/// </summary>
		private void FillTrainingFiles(string currentTrainFile)
		{
			// Lists every .pxp in TrainingPath after a placeholder at index 0, creating the folder
			// if needed. FindString matches the start of an item ignoring case, so the first item
			// beginning with currentTrainFile is chosen, and setting SelectedIndex raises
			// SelectedIndexChanged, which reruns CheckTrainFiles.
			if(TrainingPath == "")
				return;
			if(System.IO.Directory.Exists(TrainingPath) == false)
				System.IO.Directory.CreateDirectory(TrainingPath);
			
			string[] trainingFilePaths = System.IO.Directory.GetFiles(TrainingPath, "*.pxp");

			this.cbxScanTrainingFiles.Items.Clear();
			this.cbxScanTrainingFiles.Items.Add("Select Analysis File");
			foreach(string trainfile in trainingFilePaths)
			{
				string fn = System.IO.Path.GetFileName(trainfile);
				this.cbxScanTrainingFiles.Items.Add(fn);
			}

			if(currentTrainFile == "")
				this.cbxScanTrainingFiles.SelectedIndex = 0;
			else
			{
				int index = cbxScanTrainingFiles.FindString(currentTrainFile);
				if(index >= 0)
					this.cbxScanTrainingFiles.SelectedIndex = index;
			}
		}

		/// <summary>
		/// Resolves the chosen name to its base name and tests the three part files in
		/// TrainingPath. A found part sets its file field and checks its box, while a missing one
		/// empties the field and unchecks it; texture and morphology are enabled only when present,
		/// and the pixel box stays disabled.
		/// </summary>
		private bool CheckTrainFiles(bool ShowERR)
		{
			string filenamewpath;
			filenamewpath = this.cbxScanTrainingFiles.Text;
			if((filenamewpath == null) || (filenamewpath == ""))
				return false;
			else
			{
				if(!filenamewpath.EndsWith("pxp"))
				{
					if(ShowERR)
						MessageBox.Show(this, "Please select a valid analysis file", 
						"Invalid Analysis File", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false; // File with inappropriate extension was selected
				}
				string[] splitname;
				// The base name is taken up to the last '.', so a name like "a.b.pxp" resolves to
				// "a.b".
				if(SplitFilename(filenamewpath, ".", out splitname) > 0)
					CurrentTrainFile = string.Join(".", splitname, 0, Math.Max(1, splitname.Length - 1));
			}
			
			//TrainingPath plus CurrentTrainFile plus PIXEXT(.pxp)
			filenamewpath = string.Format("{0}\\{1}{2}", TrainingPath, this.CurrentTrainFile, 
				XTAutoScanTiledSetting.PIXEXT);
			bool bValid = System.IO.File.Exists(filenamewpath);
			// For example, choosing sample.pxp with sample.pxp and sample.ojp present gives
			// PixelTrainFile sample.pxp, an empty SubImageTrainFile and ObjectTrainFile
			// sample.ojp.
			PixelTrainFile = (bValid) ? this.CurrentTrainFile + XTAutoScanTiledSetting.PIXEXT : "";
			checkBoxScanDoPixel.Checked = bValid;
			
			filenamewpath = string.Format("{0}\\{1}{2}", TrainingPath, CurrentTrainFile, 
				XTAutoScanTiledSetting.SUBEXT);
			bValid = System.IO.File.Exists(filenamewpath);
			SubImageTrainFile = (bValid) ? this.CurrentTrainFile + XTAutoScanTiledSetting.SUBEXT : "";
			checkBoxScanDoSubImage.Checked = bValid;
			checkBoxScanDoSubImage.Enabled = bValid;
			
			filenamewpath = string.Format("{0}\\{1}{2}", TrainingPath, CurrentTrainFile, 
				XTAutoScanTiledSetting.OBJEXT);
			bValid = System.IO.File.Exists(filenamewpath);
			ObjectTrainFile = (bValid) ? this.CurrentTrainFile + XTAutoScanTiledSetting.OBJEXT : "";
			checkBoxScanDoObject.Checked = bValid;
			checkBoxScanDoObject.Enabled = bValid;

			return true;
		}

		private void CombineTrainFiles(string FileFolder, ArrayList FilenameList, 
			string newTrainFile, string fileExt)
		{
			if(newTrainFile.Trim().Length == 0)
				return;
			string newfilename = String.Format("{0}{1}{2}",FileFolder, newTrainFile, fileExt);
			
			ArrayList validFilenames = new ArrayList();
			foreach(string trainFile in FilenameList) 
			{
				string filePath = String.Format("{0}{1}{2}",FileFolder, trainFile, fileExt);
				if(System.IO.File.Exists(filePath))
					validFilenames.Add(filePath);
			}
			if(validFilenames.Count > 1)
				CombineTrainFiles(validFilenames, newfilename);
		}
		#endregion

		#region Tiled AutoScanXT Overview Methods
		/// <summary>
		/// Tiled AutoScanXT Overview button event HANDLERS
		/// </summary>
		private bool MoveStage(bool onSlide, float micronX, float micronY)
		{
			// Turns the trackball off for the move and turns it back on only if it was on before;
			// a slide move goes through the slide's own position, otherwise a direct precise stage
			// move is made. The overview refreshes even after a failed move.
			bool bMoveSuccess = false;
			bool remTrackBall = false;
			if(api.hardware.SetTrackball(false, ref remTrackBall) == false)
				return false;

			string err = null;
			if(onSlide == true)
			{
				bMoveSuccess = api.MoveToSlidePosition(this.activeSlideID, micronX, micronY);
			}
			else
			{
				bMoveSuccess = api.hardware.MoveStage(stageMoveType.XYPrecise, 
					micronX, micronY, null, ref err, true, true);				
			}
			if(bMoveSuccess == false)
				MessageBox.Show("Move has been aborted, or there was a problem moving stage to this position");
			api.UpdateOverview();
			pictureBoxRoadmap1.Invalidate();
			if(remTrackBall == true)
				api.hardware.SetTrackball(true, null);
			return bMoveSuccess;
		}

		/// <summary>
		/// While a band is drawn, invalidates the old rectangle grown by a margin and then the new
		/// one, so only the band's area repaints; from (10, 10) to (40, 30) the old area
		/// invalidated is 34 by 24 at (9, 9).
		/// </summary>
		private void pictureBoxRoadmap1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Trying to handle the rubber band here.
			if(selectionInProcess == true)
			{
				int minxi = Math.Min(selectionStartPoint.X, selectionLastPoint.X); 
				int minyi = Math.Min(selectionStartPoint.Y, selectionLastPoint.Y); 

				// Invalidate the previous rectangle
				int winxi = Math.Abs(selectionLastPoint.X - selectionStartPoint.X) + 4; 
				int winyi= Math.Abs(selectionLastPoint.Y - selectionStartPoint.Y) + 4; 
				Rectangle RectInvalid = new Rectangle(minxi - 1, minyi - 1, winxi, winyi);
				pictureBoxRoadmap1.Invalidate(RectInvalid);

				// Update with new rectangle
				selectionLastPoint.X = e.X;
				selectionLastPoint.Y = e.Y;
                     
				// Draw the new rectangle.
				minxi = Math.Min(selectionStartPoint.X, selectionLastPoint.X); 
				minyi = Math.Min(selectionStartPoint.Y, selectionLastPoint.Y); 
				winxi = Math.Abs(selectionLastPoint.X - selectionStartPoint.X) + 2; 
				winyi= Math.Abs(selectionLastPoint.Y - selectionStartPoint.Y) + 2; 
				RectInvalid = new Rectangle(minxi - 1, minyi - 1, winxi, winyi);
				pictureBoxRoadmap1.Invalidate(RectInvalid);
			}
		}

		/// <summary>
		/// Repaints from the current instrument state each time: slide border blue, video box red,
		/// cap circle green and selection band lime; in whole-cap mode AutoSelectCapRegion also
		/// runs on every paint.
		/// </summary>
		private void pictureBoxRoadmap1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			
			// Get the definition of the roadmap
			if(false == GetOverviewItems())
				return;

			// Draw the border of the slide in blue
			if((SlideBorder.Height != 0) || (SlideBorder.Width != 0))
			{
				Pen pen1 = new Pen(Color.Blue);
				e.Graphics.DrawRectangle(pen1, SlideBorder); // in pixels
				pen1.Dispose();
			}
			// Draw the current video box in red
			if((VideoBox.Height != 0) || (VideoBox.Width != 0))
			{
				Pen pen2 = new Pen(Color.Red);
				e.Graphics.DrawRectangle(pen2, VideoBox); // in pixels
				pen2.Dispose();
			}
			// Draw the cap circle in green
			if(activeCapID >= 0 && activeCapID <= 4)
			{
				int capSize = CapLocation.Width;
				Pen pen3 = new Pen(Color.Green);
				// The circle is centred on CapLocation with radius Width: location (200, 80) and
				// width 30 fill the 60 by 60 square from (170, 50).
				e.Graphics.DrawEllipse(pen3, CapLocation.X - capSize, CapLocation.Y - capSize, 
					2 * capSize, 2 * capSize);
				pen3.Dispose();
				if(radioButtonWholeCap.Checked)
					AutoSelectCapRegion();
			}
			// Draw the rubber band
			if(selectionLastPoint.X != 0 || selectionLastPoint.Y != 0)
			{
				// Draw the rectangle from selectionStartPoint to selectionLastPoint.
				int minxi = Math.Min(selectionStartPoint.X, selectionLastPoint.X); 
				int minyi = Math.Min(selectionStartPoint.Y, selectionLastPoint.Y); 
				int winxi = Math.Abs(selectionStartPoint.X - selectionLastPoint.X); 
				int winyi= Math.Abs(selectionStartPoint.Y - selectionLastPoint.Y); 
				Pen pen4 = new Pen(Color.LimeGreen, 2);
				e.Graphics.DrawRectangle(pen4, minxi, minyi, winxi, winyi);
				pen4.Dispose();
			}
		}

		private void buttonOverviewGetSlide_Click(object sender, System.EventArgs e)
		{
			GetOverviewDefinition();
			pictureBoxRoadmap1.Invalidate();
		}

		/// <summary>
		/// Only raises the abort flag; the running loop stops at its next check and runs its own
		/// clean up.
		/// </summary>
		private void buttonTileStop_Click(object sender, System.EventArgs e)
		{
			UserEscaped = true;
		}
		#endregion

		#region STiled AutoScanXT Image methods
		/// <summary>
		/// Tiled AutoScanXT Image methods
		/// </summary>
		private void pictureBoxTiledImage_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{	
			// Cells are TileW by TileH, so with 50 by 35 a click at (120, 40) picks column 2, row
			// 1, reported as row-2 col-3. A click on the current tile, while a process runs or
			// before a scan set a cell size, does nothing.
			if(_ProcessRunning || TileW == 0 || TileH == 0)
				return;
			
			int col = e.X / TileW;
			int row = e.Y / TileH;
			if(CurrentCol == col && CurrentRow == row)
				return;

			if(col >= TileCols || row >= TileRows)
			{
				api.UpdateStatusBar("TileSelection Error: Clicked outside image area.", null, null, null);
				return;
			}

			string msg = string.Format("TileSelection: row-{0} col-{1}.", row + 1, col + 1);
			api.UpdateStatusBar(msg, null, null, null);
			
			// The checked count of the tile being left is recorded before switching, since harvest
			// skips tiles whose recorded count is 0.
			int selRegions = checkedListBoxRegions.CheckedItems.Count;
			TiledAutoScan.SetTileSelectedRegions(CurrentCol, CurrentRow, selRegions);

			DrawGridImage(col, row, null);
			CurrentCol = col;
			CurrentRow = row;
			DrawTilesWithViewsSelections(col, row);
			DisplayImageOfTile(col, row, true, true);
		}
		/// <summary>
		/// Outlines every tile the record lists as viewed or selected, green where regions are
		/// selected and yellow-green otherwise, then the active tile in red, all inset by the pen
		/// width; the drawing goes straight into the preview bitmap.
		/// </summary>
		private void DrawTilesWithViewsSelections(int col, int row)
		{
			ArrayList tileList = null;
			TiledAutoScan.GetTilesViewedAndSelected(ref tileList);
			
			System.Drawing.Graphics g = Graphics.FromImage(pictureBoxTiledImage.Image);
			int penWidth = 2;
			Pen penVS = new Pen(Color.GreenYellow, penWidth);
			Pen penSC = new Pen(Color.Green, penWidth);
			// Inset size of an outline: a 50 by 35 cell with pen width 2 gives 47 by 32.
			int rwidth = TileW - penWidth - 1;
			int rheight = TileH - penWidth - 1;
			foreach(FileManager.TileInfo xTile in tileList)
			{
				if(xTile.col != col || xTile.row != row)
				{
					this.HighlightTile(xTile.col, xTile.row, rwidth, rheight, g, 
						(xTile.regSelected > 0) ? penSC : penVS);
				}
			}
			// Draw the activeselected tile
			this.HighlightTile(col, row, rwidth, rheight, g, new Pen(Color.Red, penWidth));

			pictureBoxTiledImage.Invalidate();
			// Clean up
			g.Dispose();
			penVS.Dispose();
			penSC.Dispose();
		}
		/// <summary>
		/// Looks up the tile's file, region range, time, position, focus and selected count. With a
		/// record it opens the image and fills the list from the tile's slice of AllTilesRegions,
		/// restoring each row's Selected flag; without one it opens whatever name results, empties
		/// the list and never moves the stage. A stored focus above 0 is restored after the move.
		/// </summary>
		private bool DisplayImageOfTile(int col, int row, bool displayRegions, 
			bool moveStageToTile)
		{
			bool bSucc = false;

			_FirstRegionOfTile = -1;
			_LastRegionOfTile = -1;
			int FirstTileRegionAddress = 0;
			int LastTileRegionAddress = 0;
			int selResultsFound = 0;
			float tileTime = 0f, autoScanImageZ = -1f;
			string tileFile = null;
			PointF tilePoint = new PointF(0, 0);
			if(TiledAutoScan.GetTileScanDetails(col, row, ref tileFile, 
				ref FirstTileRegionAddress, ref LastTileRegionAddress,
				ref tileTime, ref tilePoint, ref autoScanImageZ, ref selResultsFound))
			{
				ImageFilename = ImageFolder + tileFile;
				if(System.IO.File.Exists(ImageFilename))
				{
					try
					{
						OpenImageFile(ImageFilename);
						
						string[] infos = null;
						if(displayRegions)
						{
							_FirstRegionOfTile = FirstTileRegionAddress;
							_LastRegionOfTile = LastTileRegionAddress;
							GetALLRegionsInfo(out infos, out RegionChecked, 
								FirstTileRegionAddress, LastTileRegionAddress);
						}
						else
						{
							_FirstRegionOfTile = -1;
							_LastRegionOfTile = -1;
						}
						// With displayRegions false, infos stays null and the list is left empty.
						FillRegionsList(infos, true);
						XAF.DrawAutoScanROIs();
					}
					catch(Exception ex)
					{
						api.UpdateStatusBarLog("TileSelection Error: " + ex.Message, null, null, null);
					}
				}
			}
			else
			{	
				ImageFilename = ImageFolder + tileFile;
				OpenImageFile(ImageFilename);
				
				// Clear registered items
				checkedListBoxRegions.Items.Clear();
				moveStageToTile = false;
			}
			
			if(moveStageToTile)
			{
				MoveStage(false, tilePoint.X, tilePoint.Y);
				if(autoScanImageZ > 0)
					api.hardware.SetFocusEx(autoScanImageZ, true, false);
			}
			return bSucc;
		}
		/// <summary>
		/// Marshals to the UI thread when needed, redraws every grid line over the preview bitmap,
		/// then optionally draws img into the cell and outlines it in red; lines are drawn over
		/// existing content, so earlier thumbnails remain.
		/// </summary>
		private bool DrawGridImage(int col, int row, Image img)
		{
			if(this.pictureBoxTiledImage.InvokeRequired)
		    {
				DrawGridImageCallback d = new DrawGridImageCallback(DrawGridImage);
			    this.Invoke(d, new object[] {col, row, img} );
				return true;
			}

			try
			{
				System.Drawing.Graphics g = Graphics.FromImage(pictureBoxTiledImage.Image);
				Pen pen = new Pen(Color.Blue);
				
				int wid = pictureBoxTiledImage.Image.Width;
				int hei = pictureBoxTiledImage.Image.Height;
				for(int jj = 0; jj <= TileRows; jj++)
				{
					int y = jj * TileH;
					g.DrawLine(pen, 0, y, wid, y);
				}
				for(int ii = 0; ii <= TileCols; ii++)
				{
					int x = ii * TileW;
					g.DrawLine(pen, x, 0, x, hei);
				}
				pen.Dispose();
				
				// A col or row of -1 draws only the grid.
				if(col >= 0 && row >= 0)
				{
					// Highlight selected tile
					Rectangle regIn = new Rectangle(col * TileW, row * TileH, TileW, TileH);
					if(img != null) // Draw the image in this tile
						g.DrawImage(img, regIn);
					Pen penhi = new Pen(Color.Red);
					g.DrawRectangle(penhi, regIn);
					penhi.Dispose();
				}
				g.Dispose();
				pictureBoxTiledImage.Invalidate();
			}
			catch(Exception e)
			{
				string msg = string.Format("DrawGridImage exception: row-{1} col-{0} ", col, row);
				api.UpdateStatusBarLog(msg, null, null, null);
				api.WriteToLog(e.Message);
			}
			return true;
		}

		/// <summary>
		/// Same marshalling as DrawGridImage; paints only the thumbnail into the cell, without grid
		/// or outline, and does nothing for a null image.
		/// </summary>
		private bool DrawTileImage(int col, int row, Image img)
		{
			if(this.pictureBoxTiledImage.InvokeRequired)
			{
				DrawGridImageCallback d = new DrawGridImageCallback(DrawTileImage);
				this.Invoke(d, new object[] {col, row, img} );
				return true;
			}

			try
			{
				if(img != null) // Draw the image in this tile
				{
					System.Drawing.Graphics g = Graphics.FromImage(pictureBoxTiledImage.Image);
					Rectangle regIn = new Rectangle(col * TileW, row * TileH, TileW, TileH);
					g.DrawImage(img, regIn);
					g.Dispose();
					pictureBoxTiledImage.Invalidate();
				}
			}
			catch(Exception e)
			{
				string msg = string.Format("DrawTileImage exception: row-{1} col-{0} ", col, row);
				api.UpdateStatusBarLog(msg, null, null, null);
				api.WriteToLog(e.Message);
			}
			return true;
		}
		/// <summary>
		/// Draws one inset outline with the caller's Graphics and pen; the cell origin moves in by
		/// the pen width, so column 1, row 0 with 50 by 35 cells and pen 2 draws at (52, 2).
		/// </summary>
		private bool HighlightTile(int col, int row, int rw, int rh, 
			System.Drawing.Graphics g, Pen p)
		{
			if(this.pictureBoxTiledImage.InvokeRequired)
			{
				HighlightTileCallback d = new HighlightTileCallback(HighlightTile);
				this.Invoke(d, new object[] {col, row, rw, rh, g, p} );
				return true;
			}

			try
			{
				Rectangle regIn = new Rectangle(col * TileW + (int)p.Width, row * TileH + (int)p.Width, 
					rw, rh);
				g.DrawRectangle(p, regIn);
			}
			catch(Exception e)
			{
				string msg = string.Format("HighlightTile exception: row-{1} col-{0} ", col, row);
				api.UpdateStatusBarLog(msg, null, null, null);
				api.WriteToLog(e.Message);
			}
			return true;
		}

		#endregion

		#region Region list methods
		/// <summary>
		/// Region list UI methods
		/// </summary>
#region Region form delegates to update the UI
		private delegate bool DrawGridImageCallback(int col, int row, Image img);

		// HighlightTile (for Multi-threading)
		private delegate bool HighlightTileCallback(int col, int row, int hiWidth, int hiHeight, 
			Graphics g, Pen p);

		// DisplayTotalTiles (for Multi-threading)
		private delegate void DisplayIntegerCallback(int IntValue);
		/// <summary>
		/// Each display helper reinvokes itself on the UI thread when called from a worker, then
		/// sets the label; a new total also resets the time label to "...".
		/// </summary>
		private void DisplayTotalTiles(int totalTiles)
		{
			if(this.labelTiledTotal.InvokeRequired)
			{
				DisplayIntegerCallback d = new DisplayIntegerCallback(DisplayTotalTiles);
				this.Invoke(d, new object[] {totalTiles});
			}
			else
			{
				this.labelTiledTotal.Text = totalTiles.ToString();
				this.labelTiledTime.Text = "...";
			}
		}
		private void DisplayTilesLeft(int tilesLeft)
		{
			if(this.labelTiledLeft.InvokeRequired)
			{
				DisplayIntegerCallback d = new DisplayIntegerCallback(DisplayTilesLeft);
				this.Invoke(d, new object[] {tilesLeft});
			}
			else
			{
				this.labelTiledLeft.Text = tilesLeft.ToString();
			}
		}

		// DisplayTimeLeft (for Multi-threading)
		private delegate void DisplaySingleCallback(float SingleValue);
		private delegate void DisplayStringCallback(string StringValue);
		/// <summary>
		/// Under a minute shows seconds, otherwise minutes rounded by the format: 45 shows 45 sec
		/// and 160 shows 3 min.
		/// </summary>
		private void DisplayTimeLeft(float timeLeft)
		{
			if(this.labelTiledTime.InvokeRequired)
			{
				DisplaySingleCallback d = new DisplaySingleCallback(DisplayTimeLeft);
				this.Invoke(d, new object[] {timeLeft});
			}
			else
			{
				if(timeLeft > 60)
				{
					labelTiledTime.Text = string.Format("{0:##0} min", timeLeft/60.0f);
				}
				else
				{
					labelTiledTime.Text = string.Format("{0:##0} sec", timeLeft);
				}
			}
		}
		private void DisplayTimeLeft(string timeLeft)
		{
			if(this.labelTiledTime.InvokeRequired)
			{
				DisplayStringCallback d = new DisplayStringCallback(DisplayTimeLeft);
				this.Invoke(d, new object[] {timeLeft});
			}
			else
			{
				this.labelTiledTime.Text = timeLeft;
			}
		}
		private void DisplayGroupBoxTitle(string groupboxText)
		{
			if(this.groupBoxTileRegionsStatus.InvokeRequired)
			{
				DisplayStringCallback d = new DisplayStringCallback(DisplayGroupBoxTitle);
				this.Invoke(d, new object[] {groupboxText});
			}
			else
			{
				this.groupBoxTileRegionsStatus.Text = groupboxText;
			}
		}
#endregion
		/// <summary>
		/// With CheckOnClick the click has already toggled the row, so its checked state is copied
		/// into the region at FirstRegionOfTile + row; row 2 of a tile starting at index 15 updates
		/// region 17.
		/// </summary>
		private void checkedListBoxRegions_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			XAF.RegionsSelectedChanged(false);
			int regionIndex = checkedListBoxRegions.SelectedIndex;
			if(regionIndex < 0)
				return;
			bool bChecked = checkedListBoxRegions.GetItemChecked(regionIndex); 
			((ManagedRegion)AllTilesRegions[FirstRegionOfTile + regionIndex]).Selected = bChecked;
		}

		private void buttonRegionsHarvest_Click(object sender, System.EventArgs e)
		{
			// The checked count of the tile on screen is recorded (it is otherwise recorded only
			// when leaving the tile), and the XML is saved before checking the selection, so a
			// harvest works from current tile data.
			TiledAutoScan.SetTileSelectedRegions(CurrentCol, CurrentRow, checkedListBoxRegions.CheckedItems.Count);
			SerializeAutoScanXMLFile();
			int numSelected = CountSelectedRegions();
			if(numSelected == 0)
			{
				string mess = "You have not selected any item to harvest.";
				MessageBox.Show(this, mess, "Tiled AutoScanXT Copy Items", 
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			if(_ProcessRunning == true)
				return;
			SetProcessRunning(true);
			DisplayGroupBoxTitle("Harvest Status");

			_LCMOnlyChecked = this.rbtScanLCMOnly.Checked;
			_UVCutChecked = this.rbtScanUVcut.Checked;
			HarvestAllTiles();
		}

		/// <summary>
		/// Gathers the indices of selected regions across all tiles, in scan order, stopping once
		/// all counted ones are found, and copies them as items of the active capture group.
		/// </summary>
		private void buttonRegionsCopyCG_Click(object sender, System.EventArgs e)
		{
			if(_ProcessRunning == true)
				return;

			int numSelected = CountSelectedRegions();
			if(numSelected == 0)
			{
				string mess = "You have not selected any item to copy.";
				MessageBox.Show(this, mess, "Tiled AutoScanXT Copy Items", 
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}

			int[] mySelItems = new int[numSelected];
			int selIndx = 0;
			for(int i=0; i < this.AllTilesRegions.Count; i++)
			{
				if(((ManagedRegion)AllTilesRegions[i]).Selected)
				{
					mySelItems[selIndx++] = i;
					if(selIndx >= numSelected)
						break;
				}
			}
			CopyItemsToCaptureGroup(mySelItems);
		}

		/// <summary>
		/// Checks each unchecked row of the shown tile and marks its region, then redraws the ROIs;
		/// other tiles keep their selection.
		/// </summary>
		private void buttonRegionSelAll_Click(object sender, System.EventArgs e)
		{
			if(_ProcessRunning == true)
				return;
			for(int j=0; j < this.checkedListBoxRegions.Items.Count; j++)
			{
				if(checkedListBoxRegions.GetItemChecked(j) == false)
				{
					checkedListBoxRegions.SetItemChecked(j, true);
					((ManagedRegion)AllTilesRegions[FirstRegionOfTile + j]).Selected = true;
				}
			}
			XAF.DrawAutoScanROIs();
		}

		private void buttonRegionUnSel_Click(object sender, System.EventArgs e)
		{
			if(_ProcessRunning == true)
				return;
			for(int j=0; j < this.checkedListBoxRegions.Items.Count; j++)
			{
				if(checkedListBoxRegions.GetItemChecked(j) == true)
				{
					checkedListBoxRegions.SetItemChecked(j, false);
					((ManagedRegion)AllTilesRegions[FirstRegionOfTile + j]).Selected = false;
				}
			}
			XAF.DrawAutoScanROIs();
		}

		/// <summary>
		/// Counts selections across all tiles, not only the shown tile.
		/// </summary>
		private int CountSelectedRegions()
		{
			int selReg = 0;
			foreach(ManagedRegion mr in this.AllTilesRegions)
			{
				if(mr.Selected)
					selReg++;
			}
			return selReg;
		}
		/// <summary>
		/// Returns false with a null array for an empty list; otherwise one flag per row, true for
		/// the rows listed in CheckedIndices.
		/// </summary>
		public bool GetRegionsChecked(out bool[] RegionsChecked)
		{
			RegionsChecked = null;
			int count = this.checkedListBoxRegions.Items.Count;
			if(count == 0)
				return false;
			RegionsChecked = new bool[count];
			for(int i=0; i < count; i++)
				RegionsChecked[i] = false;
			
			if(this.checkedListBoxRegions.CheckedItems.Count > 0)
			{
				for(int i=0; i < this.checkedListBoxRegions.CheckedItems.Count; i++)
					RegionsChecked[checkedListBoxRegions.CheckedIndices[i]] = true;
			}
	
			return true;
		}
		/// <summary>
		/// Empties the classifier's list, which MgdObjRegions may share, and the region list;
		/// AllTilesRegions keeps its copies.
		/// </summary>
		public void ClearManagedRegions()
		{
			this.oManaged.regions.Clear();
			ClearRegionsList();
		}
		// ClearRegionsList, FillRegionsList (for Multi-threading)
		private delegate void ClearRegionsListCallback();
		private delegate void FillRegionsListCallback(string[] RegionInfo, bool setCheckedState);
		public void ClearRegionsList()
		{
			if(this.checkedListBoxRegions.InvokeRequired)
			{
				this.Invoke(new ClearRegionsListCallback(ClearRegionsList));
				return;
			}
			// Called by form whne creating new tile selctions
			checkedListBoxRegions.Items.Clear();
		}
		/// <summary>
		/// Replaces the rows with RegionInfo up to its first null entry, since the builders leave
		/// trailing nulls when MaxRegionCount stops them early; with setCheckedState each row takes
		/// its check from RegionChecked at the same index.
		/// </summary>
		public void FillRegionsList(string[] RegionInfo, bool setCheckedState)
		{
			if(this.checkedListBoxRegions.InvokeRequired)
			{
				this.Invoke(new FillRegionsListCallback(FillRegionsList), new object[] {RegionInfo, setCheckedState});
				return;
			}
			// Called by form whne creating new tile selctions
			checkedListBoxRegions.Items.Clear();
			if(RegionInfo == null)
				return;
		    for(int j=0; j < RegionInfo.Length; j++) 
			{			
				if(RegionInfo[j] != null)
				{
					checkedListBoxRegions.Items.Add(RegionInfo[j]);
				}
				else
					return;
				if(setCheckedState && RegionChecked[j] == true)
					checkedListBoxRegions.SetItemChecked(j, true);
			}
		}
		/// <summary>
		/// Flips a row's check, selects that row and mirrors the state into its region; ignored
		/// while a process runs.
		/// </summary>
		public void ToggleRegionChecked(int regionIndex)
		{
			if(_ProcessRunning == true)
				return;
			bool bChecked = !checkedListBoxRegions.GetItemChecked(regionIndex); 
			checkedListBoxRegions.SetItemChecked(regionIndex, bChecked);
			checkedListBoxRegions.SelectedIndex = regionIndex;
			((ManagedRegion)AllTilesRegions[FirstRegionOfTile + regionIndex]).Selected = bChecked;
			XAF.DrawAutoScanROIs();
		}
		#endregion

		#region Process Method
		/// <summary>
		/// Pocess Method
		/// </summary>
	
		private bool CreateDrawingItemsList()
		{
			// With no regions from the last classification nothing is added and the tile gets no
			// new range.
			if(MgdObjRegions == null || MgdObjRegions.Count == 0)
				return false;

			bool bSuccess = true;
			string errorstr = "";
			float tspotRadius = api.captureGroup.cutCaptureSettings.IRSpotRadius;
			float touterRadius = (float)api.captureGroup.cutCaptureSettings.IRSpotOuterRadius;
			int tpower = api.captureGroup.cutCaptureSettings.IRPower;
			int tduration = api.captureGroup.cutCaptureSettings.IRDuration;
			// Spot radius converted to this tile's pixels: 15 microns at 0.5 microns per pixel
			// gives 30.
			int SpotRadius = (int)(tspotRadius / ImageScale);
			Color pointColor = Color.Red;
			materialType matType = GetSlideTypeAtImagePosition();

			// Store these for region selection indexing (done in XTAutoScanTiledForm.cs)
			this._FirstRegionOfTile = AllTilesRegions.Count;

			// drawID receives the id of each item as it is added, which the tacking spots are then
			// attached to.
			int drawID = 0;
			// Convert to micron drawing items (later to be merged back together with mymanaged.regions)
			for(int i=0; i < MgdObjRegions.Count; i++)
			{
				// mregion stays in the classifier's list, which is cleared before the next tile,
				// so every field needed later is copied into regionCopy.
				ManagedRegion mregion = (ManagedRegion)MgdObjRegions[i];
				// update it with the spot radius from the manual settings
				mregion.SpotRadius = SpotRadius;

				// This will keep managedRegions in pixel and other collections in um.
				ManagedRegion regionCopy = new ManagedRegion();
				regionCopy.SpotRadius = mregion.SpotRadius;
				regionCopy.dProbability = mregion.dProbability;
				regionCopy.RegionBelongTo = mregion.RegionBelongTo;
				regionCopy.RegionNum = mregion.RegionNum;
				regionCopy.InteriorFlag = mregion.InteriorFlag;
				regionCopy.Frame = mregion.Frame;
				regionCopy.ObjID = mregion.ObjID;
				regionCopy.iBckRoi = mregion.iBckRoi;
				regionCopy.points = new ArrayList(mregion.points);

				if(mregion.points.Count > 0)
				{// convert all these points to um.
					// The polygon starts at the first point and grows by the rest, all converted
					// to microns with the current tile's geometry; its minimum size is
					// pixelFilterMinimum scaled to microns.
					PointF pf = PixelPointToMicrons((XTPoint)mregion.points[0]);
					DrawingItem drawingItem = new DrawingItem(drawingPrimitiveTypes.dwgpPolygon, pf, pf,
						pointColor, pointColor, pointColor, pointColor, 
						api.captureGroup.pixelFilterMinimum * ImageScale);
					for(int jj=1; jj < mregion.points.Count; jj++)
					{
						PointF pt = PixelPointToMicrons((XTPoint)mregion.points[jj]);
						drawingItem.Primitive.AddPoint(pt);
					}
					mregion.uvpoints = new ArrayList(drawingItem.Primitive.Points);
					regionCopy.uvpoints = new ArrayList(drawingItem.Primitive.Points);
					regionCopy.topPoint = mregion.topPoint;
					regionCopy.endPoint = mregion.endPoint;
					PointF mpt = PixelPointToMicrons(mregion.topPoint);
					PointF mpte = PixelPointToMicrons(mregion.endPoint);
					drawingItem.Primitive.StartBoundary = mpt;
					drawingItem.Primitive.EndBoundary = mpte;

					api.captureGroup.AddAutoScanDrawingItem(drawingItem, ref drawID, ref errorstr);	

					// UV-cut regions get laser spots filled in for LCM-only work, otherwise
					// tacking spots on the item just added.
					if(mregion.RegionBelongTo == (int)BelongTo.UVCut)
					{// Select the LCM regions as well??
						if(LCMOnlyChecked || api.LcmOnly)
						{
							drawingItem.FillInLaserSpots(tspotRadius, touterRadius, pointColor, pointColor, 
								tpower, tduration, (int)DashedLineType.Full);
						}
						else
							api.captureGroup.AddTackingSpots(AutoScanGroupIndex, drawID, 1);
					}
					// Now copy the DrawingItem stuff to mregion (back in pixel space)
					drawingItem.CalcCaptureArea();
					drawingItem.Primitive.CalcCutArea();
					// Size is the cut area computed by the drawing item.
					mregion.Size = drawingItem.CutArea;
					regionCopy.Size = mregion.Size;
					mregion.spots = new ArrayList();
					// Laser spot centres are kept in microns and also converted back to this
					// tile's pixels.
					if(drawingItem.LaserSpots.Count > 0)
					{
						for(int j=0; j < drawingItem.LaserSpots.Count; j++)
						{// copy DrawingItem Spots (in um) to managedRegion (pixel)
							PointF spotCenter = ((DrawingPrimitive)drawingItem.LaserSpots[j]).CenterPoint;
							mregion.spotsMicron.Add(spotCenter);
							XTPoint xtp = MicronsToPixelPoint(spotCenter);
							mregion.spots.Add(xtp);
						}
						regionCopy.spots = new ArrayList(mregion.spots);
						regionCopy.spotsMicron = new ArrayList(mregion.spotsMicron);
					}
					else
					{
						regionCopy.spots = new ArrayList();
						regionCopy.spotsMicron = new ArrayList();
					}
				}
				// Each region adds exactly one entry, so the tile's range holds
				// MgdObjRegions.Count entries: a start count of 12 and 5 regions give the range 12
				// to 16.
				AllTilesRegions.Add(regionCopy);
			}
			this._LastRegionOfTile = AllTilesRegions.Count - 1;
			return bSuccess;
		}

		/// <summary>
		/// Builds list rows for the regions just classified, each checked. regAccepted starts at 1,
		/// so the break after the row that makes it exceed MaxRegionCount leaves exactly that many
		/// rows; a limit of 3 with 10 regions fills rows 0 to 2 and leaves 7 nulls.
		/// </summary>
		private bool GetRegionInfo(out string[] info, out bool[] regChecked)
		{
			int numregs = this.MgdObjRegions.Count;
			regChecked = new bool[numregs];
			info = new string[numregs];
			int regAccepted = 1;
			for(int i=0; i < numregs; i++)
			{
				regChecked[i] = true;
				ManagedRegion reg = (ManagedRegion)oManaged.regions[i];
				int prob = (int)(reg.dProbability * 100);
				// Two spaces of padding per single-digit coordinate keep the tabs aligned; (5,
				// 120) with probability 0.873 and size 15234 reads " [5, 120]  ", then 87% and
				// 15,234 after tabs.
				string sp1 = (reg.topPoint.x < 10) ? "  " : "";
				sp1 += (reg.topPoint.y < 10) ? "  " : "";
				info[i] = string.Format(" [{0}, {1}]{2}\t{3}% \t{4}", reg.topPoint.x, reg.topPoint.y, 
					sp1, prob.ToString("##0"), reg.Size.ToString("#,##0"));
				regAccepted++;
				if(MaxRegionCount > 0 && regAccepted > MaxRegionCount)
					break;
			}
			return true;
		}
		
		/// <summary>
		/// Builds rows for the inclusive range frIndex to toIndex of AllTilesRegions, each checked
		/// from the region's Selected flag; a range past the end or empty returns false with nulls.
		/// regAccepted starts at 0 and the test is &gt;=, which gives the same cap of
		/// MaxRegionCount rows.
		/// </summary>
		private bool GetALLRegionsInfo(out string[] info, out bool[] regChecked,
			int frIndex, int toIndex)
		{
			int numregs = toIndex - frIndex + 1;
			if(frIndex >= this.ALLRegionsFound.Count || toIndex >= this.ALLRegionsFound.Count 
				|| numregs <= 0)
			{
				info = null;
				regChecked = null;
				return false;
			}
			regChecked = new bool[numregs];
			info = new string[numregs];
			int regAccepted = 0;
			for(int i=frIndex; i <= toIndex; i++)
			{
				ManagedRegion reg = (ManagedRegion)ALLRegionsFound[i];
				regChecked[regAccepted] = reg.Selected;
				int prob = (int)(reg.dProbability * 100);
				string sp1 = (reg.topPoint.x < 10) ? "  " : "";
				sp1 += (reg.topPoint.y < 10) ? "  " : "";
				info[regAccepted] = string.Format(" [{0}, {1}]{2}\t{3}% \t{4}", reg.topPoint.x, reg.topPoint.y, 
						sp1, prob.ToString("##0"), reg.Size.ToString("#,##0"));
				regAccepted++;
				if(MaxRegionCount > 0 && regAccepted >= MaxRegionCount)
					break;
			}
			return true;
		}
		/// <summary>
		/// Material of the slide under the image origin; PEN is returned when no slide or container
		/// is found there.
		/// </summary>
		public materialType GetSlideTypeAtImagePosition()
		{
			materialType matType = materialType.PEN;
			int foundSlideID = 0;
			api.container.GetSlideIDAtPosition(this.ImageX, this.ImageY, ref foundSlideID);
			if(foundSlideID > 0)
			{
				global::Container.container cont = api.container.GetLCMContainer(foundSlideID);
				if(cont != null)
					matType = cont.MaterialType;
			}
			return matType;
		}
		/// <summary>
		/// LCM only is the default on PEN material or when the instrument is set to LCM only.
		/// </summary>
		public bool DefaultLCMOnly()
		{
			return ((GetSlideTypeAtImagePosition() == materialType.PEN) || api.LcmOnly);
		}
		#endregion

		#region Copy Items methods
		/// <summary>
		/// Starts the harvest loop on a below-normal thread and returns with _ProcessRunning still
		/// set; HarvestAllTilesThr clears it.
		/// </summary>
		private bool HarvestAllTiles()
		{
			ProcessThread = new System.Threading.Thread(new ThreadStart(HarvestAllTilesThr));
			ProcessThread.Priority = System.Threading.ThreadPriority.BelowNormal;
			ProcessThread.Start();
			return true;
		}
		private void HarvestAllTilesThr()
		{
			System.Windows.Forms.Cursor origCursor = this.Cursor;
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

			// Restore stage to autoscan scan area to speed up ATR and other moves if needed
			float X, Y;
			// Without the cap on the slide, the stage first goes to the centre of the scanned
			// area, so a start X of 1000 and width 4000 give X 3000, and then the cap is placed; a
			// failed placement ends the harvest.
			if(api.ActiveCapOnSlide() == false)
			{
				X =  TiledAutoScan.StartX + 0.5f * TiledAutoScan.AreaWidth;
				Y =  TiledAutoScan.StartY + 0.5f * TiledAutoScan.AreaHeight;
				api.MoveStage(stageMoveType.XYPrecise, X, Y, true, true);
				api.UpdateOverview();

				if(api.PlaceCap() == false)
				{
					SetProcessRunning(false);
					this.Cursor = origCursor;
					return;
				}
			}

			// An earlier abort (or Escape pressed while idle) does not stop this harvest.
			this.UserEscaped = false;

			// Time the capture process.
			TestTimer timer = new TestTimer();
			timer.Start();
			double estTileHarvestTime = 0;
			double estTotalHarvestTime = 0;
			// itilesToGo counts every tile and is shown as tiles left; selTilesToGo counts tiles
			// with selected regions and drives the estimate, since the others are skipped at once.
			int itilesToGo = TileCols * TileRows;
			int tilesdone = 0;
			int selTilesToGo = TiledAutoScan.GetTilesWithSelectedRegions();
			DisplayTotalTiles(itilesToGo);
			DisplayTilesLeft(itilesToGo);
			int ResultSelRegions = 0;
			int curRow;
			bool bSuccess = true;
			// Same serpentine order as the scan, so the stage follows the same path.
			for(int i=0; i < TileCols; i++)
			{
				bool topToBottom = (i % 2 == 0) ? true : false;
				for(int j=0; j < TileRows; j++)
				{
					curRow = (topToBottom) ? j : TileRows - j - 1;
					if(api.DidUserAbortOperation() || this.UserEscaped == true)
					{
						DisplayTimeLeft("Aborted.");
						api.ClearEscapeKey();
						bSuccess = false;
						break;
					}
					try
					{
						if(HarvestRegionsOnTile(i, curRow, out ResultSelRegions) == false)
						{
							bSuccess = false;
							break;
						}
					}
					catch(Exception e)
					{
						string mess = "Tiled Harvest error: " + e.Message;
						api.UpdateStatusBarLog(mess, null, null, null);
						bSuccess = false;
						break;
					}
					if(ResultSelRegions > 0)
					{
						tilesdone++;
						selTilesToGo--;
					}
					itilesToGo--;

					// Display remaining time for info.
					DisplayTilesLeft(itilesToGo);
					// From the third harvested tile on: 120 s over 3 tiles gives 40 s each, and 4
					// tiles with selections left show 160 s, displayed as 3 min.
					if(tilesdone > 2)
					{
						// On the 3rd scan start estimating scan time.
						estTileHarvestTime = timer.GetElapsedTime() / tilesdone;
						estTotalHarvestTime = estTileHarvestTime * selTilesToGo;
						DisplayTimeLeft((float)estTotalHarvestTime);
					}
				}
				if(bSuccess == false)
					break; 
			}
			if(bSuccess)
				DisplayTimeLeft("Completed.");
			SetProcessRunning(false);
			this.Cursor = origCursor;
			
			// At the end the shown tile is redrawn and reopened, which also moves the stage back
			// to it.
			DrawGridImage(CurrentCol, CurrentRow, null);
			DrawTilesWithViewsSelections(CurrentCol, CurrentRow);
			DisplayImageOfTile(CurrentCol, CurrentRow, true, true);
		}
		/// <summary>
		/// Raises the harvest flag, reads the tile's region range and selected count, and skips
		/// tiles with no selection or no range after clearing the flag. Otherwise it gathers up to
		/// SelRegions selected indices in the range and hands them to the harvest thread.
		/// </summary>
		private bool HarvestRegionsOnTile(int col, int row, out int SelRegions)
		{
			SetHarvestTileRunning(true);
			SelRegions = 0;
			int regionIndexStart = 0, regionIndexEnd = AllTilesRegions.Count - 1;
			bool bSel = TiledAutoScan.GetTileScanDetails(col, row, ref regionIndexStart, 
				ref regionIndexEnd, ref SelRegions);
			if(bSel == false || SelRegions == 0 || regionIndexStart < 0 || regionIndexEnd < 0)
			{
				SetHarvestTileRunning(false);
				return true;
			}
	
			// This function updates AllTilesRegions with the copy information
			DrawGridImage(col, row, null);
			// Opening the tile sets the image geometry and ImageValid that the harvest thread
			// checks, without moving the stage.
			DisplayImageOfTile(col, row, true, false);

			int[] mySelItems = new int[SelRegions];
			int selIndx = 0;
			for(int i=regionIndexStart; i <= regionIndexEnd; i++)
			{
				if(i >= AllTilesRegions.Count)
					break;
				if(((ManagedRegion)AllTilesRegions[i]).Selected)
				{
					mySelItems[selIndx++] = i;
					if(selIndx >= SelRegions)
						break;
				}
			}
			HarvestSelectedItems(mySelItems, this._UVCutChecked); // Adds laser spots into Tiled autoScan region
			// Blocks this loop thread until the harvest thread clears the flag set at the top of
			// this method.
			WaitForProcessToEnd(AutoScanSetPage.Harvest);
			return true;
		}

		/// <summary>
		/// Hands the indices and mode to fields and starts cutting and capturing on an above-normal
		/// thread; capture is always requested, cutting only for UV cut.
		/// </summary>
		public bool HarvestSelectedItems(int[] selItems, bool doUVCut)
		{
			// Initiate callbacks etc and hand off to a thread
			this.thrCutItems = doUVCut; // Either UV-Cut or LCM
			this.thrCaptureItems = true; // Both
			this.thrSelectedItems = selItems;
			
			HarvestThread = new System.Threading.Thread(new ThreadStart(HarvestSelectedItemsThr));
			HarvestThread.Priority = System.Threading.ThreadPriority.AboveNormal;
			HarvestThread.Start();
			return true;
		}
		public void HarvestSelectedItemsThr()
		{
			// An invalid image or nothing to do still reports through the callback, which releases
			// the waiting loop.
			if(ImageValid == false || (thrCutItems == false && thrCaptureItems == false))
			{
				ActionCallback(callbackAction.AUTOSCANXT_TILE_HARVEST, -1, -1);
				return;
			}
			System.Windows.Forms.Cursor origCursor = this.Cursor;
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			
			api.captureGroup.SelectItemsInGroup(AutoScanGroupIndex, thrSelectedItems, true); // Need to do this or CaptureItems fails
			
			bool bSuccess = true;
			string errorstr;
			// Execute Harvest action
			// UVCut and LCM sequentially:
			// By default will LCM after cutting is done. 

			bool lcmFirst = api.GetCutControlLcmFirst();
			// GetCutControlLcmFirst sets the order. The second step runs only if the first
			// succeeds, and a failure of either step clears bSuccess.
			try
			{
				if(lcmFirst)
				{
					// First capture then cut.
					bSuccess = CaptureHarvestItems(out errorstr);
					if(bSuccess == true)
						bSuccess = CutHarvestItems(out errorstr);
				}
				else
				{
					// First cut then capture.
					bSuccess = CutHarvestItems(out errorstr);
					if(bSuccess == true)
						bSuccess = CaptureHarvestItems(out errorstr);	
				}
			}
			catch(Exception e)
			{
				api.UpdateStatusBarLog("AutoScanXT Harvest Error: " + e.Message, null, null, null);
				bSuccess = false;
			}
			// The cut mode goes back to dashed whatever the outcome, after CaptureHarvestItems
			// switched it to raster.
			api.SetCutCaptureMode(lcmCutMode.DASHED, 0);
			float sendval = (bSuccess == true) ? 1 : -1;
			ActionCallback(callbackAction.AUTOSCANXT_TILE_HARVEST, sendval, -1);
			this.Cursor = origCursor;
		}
		/// <summary>
		/// LCM-only work skips cutting and counts as success; otherwise the group's cutting points
		/// are computed in raster mode with the dashed lengths from the settings and then cut.
		/// </summary>
		private bool CutHarvestItems(out string errorstr)
		{
			errorstr = "";
			bool bSuccess = true;
			if(LCMOnlyChecked || api.LcmOnly)
			{
				return true;
			}
			if(thrCutItems)
			{
				// Now UVCut the items
				ArrayList coordinates = new ArrayList();
				float dashedCutLength = api.captureGroup.cutCaptureSettings.DashedCutLength;
				float dashedSkipLength = api.captureGroup.cutCaptureSettings.DashedSkipLength;
				bSuccess = api.captureGroup.GetCuttingPoints(AutoScanGroupIndex,
					0, 0, 0, 0, dashedCutLength, dashedSkipLength,
					ref coordinates, ref errorstr, (float)1.0, 0.0f, 0.0f, lcmCutMode.RASTER);
				if(bSuccess)
				{
					int cutErrCode = 0;
					bSuccess = api.CutItems(coordinates, true, ref cutErrCode,
						ref errorstr, true, true);
				}
			}
			return bSuccess;
		}
		/// <summary>
		/// Computes capture points for the group's selected items and captures them in raster mode;
		/// a failed point request that returns no points at all counts as nothing to capture and
		/// succeeds.
		/// </summary>
		private bool CaptureHarvestItems(out string errorstr)
		{
			errorstr = "";
			bool bSuccess = true;
			if(thrCaptureItems)
			{
				ArrayList coordinates = new ArrayList();
				
				// Get the coordinates for the selected items
				bSuccess = api.captureGroup.GetCapturingPoints(AutoScanGroupIndex,
					0, 0, 0, 0, ref coordinates, ref errorstr, lcmCutMode.RASTER);

				if(bSuccess)
				{ // Now Capture the items
					int cutErrCode = 0;
					api.SetCutCaptureMode(lcmCutMode.RASTER, 0);
					//cutErrCode could have project and collection ids
					bSuccess = api.CaptureItems(AutoScanGroupIndex, true, 
						0, 0, 0, 0, false, ref cutErrCode, ref errorstr);
				}
				else
				{
					if(coordinates.Count == 0) // no drawings..
						bSuccess = true;
				}
			}
			return bSuccess;
		}
		#endregion

		#region Tiled AutoScanXT: Copy items to capture group methods
		/// <summary>
		/// Tiled AutoScanXT: Copy items to capture group methods
		/// </summary>
		public bool CopyItemsToCaptureGroup(int[] selItems)
		{
			// Each region's micron outline is bounded by a box, so points (10, 20), (30, 5) and
			// (15, 40) give corners (10, 5) and (30, 40). Results are ANDed, so one failure
			// returns false while the rest are still added, and each item is marked copied after
			// its call.
			if(ImageValid == false)
				return false;
			
			bool toCapOnly = (LCMOnlyChecked || api.LcmOnly);
			bool bSuccess = true;
			// Copy the drawing items (microns) into CaptureGroupManager... 
			for(int j=0; j < selItems.Length; j++)
			{
				int ItemNo = selItems[j];
				ManagedRegion mreg = (ManagedRegion)this.AllTilesRegions[ItemNo];
				// The corners bound the micron outline, made with the region's own tile.
				RectangleF box = new RectangleF((PointF)mreg.uvpoints[0], SizeF.Empty);
				foreach(PointF up in mreg.uvpoints)
					box = RectangleF.Union(box, new RectangleF(up, SizeF.Empty));
				PointF pt = box.Location;
				PointF pt1 = new PointF(box.Right, box.Bottom);
				ArrayList pts = new ArrayList();
				ArrayList refpts = new ArrayList(mreg.uvpoints);

				for(int i=0; i < mreg.spotsMicron.Count; i++)
				{
					pts.Add((PointF)mreg.spotsMicron[i]);
				}

				bSuccess &= api.captureGroup.AddDrawingItem(
					drawingPrimitiveTypes.dwgpPolygon, 
					this.ImageScale, // Uses capsettings.scalefactor for this: keep constant.
					toCapOnly, mreg.CopiedActGroup, pt, pt1, 
					refpts, pts);
				mreg.CopiedActGroup = true;
			}
			// Update display with active cutting area:
			api.UpdateOverlay();
			api.UpdateOverlayOnStaticImages();
			api.UpdateSelectControl();
			api.UpdateOverview();
			return bSuccess;
		}
		#endregion
		
		#region AutoScanXT training and scanning methods
		/// <summary>
		/// AutoScanXT training and scanning methods
		/// </summary>
		private bool DoAutoScanClassification()
		{
			// The tile flag is raised before any check so the next WaitForCurrentTile cannot pass
			// before the thread starts; each failure path clears it again.
			SetAutoScanTileRunning(true);

			bool bSubImage = false;
			bool bObject = false;

			// We must have the Pixel analysis file
			string filenamewpath = string.Format("{0}\\{1}", TrainingPath, this.PixelTrainFile);
			if(System.IO.File.Exists(filenamewpath) == false)
			{
				MessageBox.Show(this, "Please select another analysis file.", 
					"Invalid Analysis File", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				SetAutoScanTileRunning(false);
				return false;
			}

			// Check for Texture analysis file
			filenamewpath = string.Format("{0}\\{1}", TrainingPath, this.SubImageTrainFile);
			// Texture and morphology run only when their box is checked and their file still
			// exists.
			bSubImage = (checkBoxScanDoSubImage.Checked && System.IO.File.Exists(filenamewpath));

			// Check for Morphology analysis file
			filenamewpath = string.Format("{0}\\{1}", TrainingPath, this.ObjectTrainFile);
			bObject = (checkBoxScanDoObject.Checked && System.IO.File.Exists(filenamewpath));

			DoAutoScanClassification(bSubImage, bObject);
			return true;
		}
		/// <summary>
		/// ClearManagedRegions empties the list MgdObjRegions shares, so the copies in
		/// AllTilesRegions must already have been made by then.
		/// </summary>
		public bool DoAutoScanClassification(bool doSubImage, bool doObject)
		{
			// Keep the multi threading here to enable gui manipulation in case of large images.
			// Start the execution thread
			ClearManagedRegions(); // Just in case there are residual results from previous executions
			thrDoSubImageClass = doSubImage;
			thrDoObjectClass = doObject;
			AutoscanThread = new System.Threading.Thread(new ThreadStart(this.DoAutoScanClassificationThr));
			AutoscanThread.Priority = System.Threading.ThreadPriority.BelowNormal;
			AutoscanThread.Start();
			return true;
		}
		/// <summary>
		/// Runs pixel, then texture, then morphology classification, each only if the one before
		/// succeeded. On success the regions are converted and appended to AllTilesRegions, listed
		/// with every row checked and drawn in XAF; in every case, an exception included, the scan
		/// tile flag is cleared through ActionCallback.
		/// </summary>
		public void DoAutoScanClassificationThr()
		{
			// This launches the Classifcation and colors the regions found.
			try
			{
				// Always do Pixel classification
				bool bSucc = DoPixelClassification(thrDoSubImageClass || thrDoObjectClass);
				if(bSucc && thrDoSubImageClass)
					bSucc = DoSubImageClassification(thrDoObjectClass);
				if(bSucc && thrDoObjectClass)
					bSucc = DoObjectClassification();
			
				if(bSucc)
				{
					// copy the regions from mymanaged.regions
					this.MgdObjRegions = this.oManaged.regions;
					// This will save and copy this.MgdObjRegion to AllTilesRegions in um. and pixel.
					// Also create the DrawingItems from the MgdObjRegions in um.
					this.CreateDrawingItemsList();

					string[] info;
					GetRegionInfo(out info, out RegionChecked);
					FillRegionsList(info, false);
					XAF.DrawAutoScanROIs();
				}
				float sendbval = (bSucc) ? 1 : -1;
				ActionCallback(callbackAction.AUTOSCANXT_TILE_SCAN, sendbval, -1);
			}
			catch(Exception e)
			{
				ActionCallback(callbackAction.AUTOSCANXT_TILE_SCAN, -1, -1);
				api.UpdateStatusBarLog("AutoScanXT Scan Process: " + e.Message, null, null, null);
				string errorMessage = "AutoScanXT process error. If this problem persists, please exit and restart the software.";
				MessageBox.Show(this, errorMessage, "Scan Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Refuses when the dialog is closed or no image is loaded. The area limit becomes a pixel
		/// count through XAFAreaScale, and both limits are kept for the list builders, with a limit
		/// of 0 staying 0.
		/// </summary>
		public bool DoPixelClassification(bool drawMyRegions)
		{// This is the base classifier
			if(_DialogClosed)
				return false;
			if(ASImageLoaded == false)
				return false;
			api.UpdateStatusBarLog("Pixel classification: Started.", null, null, null);
			bool bSucc = false;

			int threshold = (int)(MaxROImicronSq/this.XAFAreaScale);
			ManagedPixelSetting PxSetting = new ManagedPixelSetting();
			XTPoint ImageSize = new XTPoint(ImageW, ImageH);
			PxSetting.imageDim = ImageSize;
			PxSetting.ImageFile = ImageFilename; // sent by Opening the image separately
			PxSetting.TrainingFile = TrainingPath + "\\" + PixelTrainFile;
			PxSetting.bGetHoles = this.GetRegionHoles;
			PxSetting.lMaxROISize = threshold;
			PxSetting.lMaxROICount = MaxROICount;
			this.MaxRegionSize = threshold;
			this.MaxRegionCount = MaxROICount;
	
			bSucc = oManaged.DoPixelClassification(PxSetting);
			
			api.UpdateStatusBarLog("Pixel classification: Completed.", null, null, null);
			return bSucc;
		}
	 
		/// <summary>
		/// Runs the texture stage of the classifier with the texture part of the analysis file.
		/// </summary>
		public bool DoSubImageClassification(bool drawMyRegions)
		{// This functions needs to be linked with ManagedAutoScan.dll
			api.UpdateStatusBarLog("Texture classification: Started.", null, null, null);
			bool bSucc = false;

			string trainingfile = this.TrainingPath + "\\" + this.SubImageTrainFile;
			if(trainingfile == null || trainingfile == "")
				return false;

			ManagedSubImageSetting SubImgSetting = new ManagedSubImageSetting();
			SubImgSetting.TrainingFile = trainingfile;
			bSucc = oManaged.DoSubImageClassification(SubImgSetting);

			api.UpdateStatusBarLog("Texture classification: Completed.", null, null, null);
			return bSucc;
		}
		/// <summary>
		/// Runs the morphology stage of the classifier with the morphology part of the analysis
		/// file.
		/// </summary>
		public bool DoObjectClassification()
		{
			api.UpdateStatusBarLog("Object classification: Started.", null, null, null);
			bool bSucc = false;

			string trainingfile = TrainingPath + "\\" + ObjectTrainFile;
			if(trainingfile == null || trainingfile == "")
				return false;

			ManagedObjectSetting ObjSetting = new ManagedObjectSetting();
			ObjSetting.TrainingFile = trainingfile;
			bSucc = oManaged.DoObjectClassification(ObjSetting);

			api.UpdateStatusBarLog("Object classification: Completed.", null, null, null);
			return bSucc;
		}
		#endregion
	}
}
