/*
 * Shows one saved stage image at full pixel size in a scrollable window and lets the user draw,
 * select, move and erase capture items over it. On load it reads the scale, origin and text
 * properties stored in the image file, optionally draws text and a scale bar into the image, and
 * may save that result back over the picture file. Two bitmaps are kept: imageOriginal is the
 * clean base, and pictureBox1.Image is a display copy that UpdateStaticOverlay rebuilds by copying
 * the base and drawing every item on top. Mouse and menu actions turn picture pixels into stage
 * coordinates and pass them to the DIGraphics object made in Load, so nothing works until Load has
 * succeeded. The api's UpdateSnapOverlay event is attached in the constructor and detached in
 * Dispose.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using System.Text;
using System.Threading;
using DrawingItemGraphics;
using DrawingItems;
using Container;
using CommonTypesParms;
using P3API;

namespace ObserveTools
{
	/// <summary>
	/// A window over one static image; other windows can ask it to redraw its items through the
	/// api, and it reports tool changes back through the api.
	/// </summary>
	public class Snapshotform1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Sets a raw Win32 cursor handle, needed for the custom .cur cursors; stock cursors go
		/// through the form's Cursor property instead.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern IntPtr SetCursor(IntPtr hCursor);
		[DllImport("user32.dll")]
		public static extern IntPtr LoadCursorFromFile(string filename);
		/// <summary>
		/// Cursor handles are filled in by Load from .cur files named without a folder; until then,
		/// or when a file cannot be loaded, a handle is zero.
		/// </summary>
		private IntPtr rulerCursor;
		private IntPtr spotCursor;
		private IntPtr capturelineCursor;
		private IntPtr circleCursor;
		private IntPtr freehandCursor;
		private IntPtr circleLcmCursor;
		private IntPtr freehandLcmCursor;

		/// <summary>
		/// Compared with the message code in ProcessCmdKey so that only key presses act, not
		/// releases; the system variant covers Alt and F10 combinations.
		/// </summary>
		private const int WM_KEYDOWN = 0x0100;
		private const int WM_SYSKEYDOWN = 0x0104;

		private System.ComponentModel.Container components;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.ContextMenu contextMenuTools;
		private System.Windows.Forms.MenuItem menuItemToolsPan;
		private System.Windows.Forms.MenuItem menuItemToolsSelect;
		private System.Windows.Forms.MenuItem menuItemToolsFreehand;
		private System.Windows.Forms.MenuItem menuItemToolsCircle;
		private System.Windows.Forms.MenuItem menuItemToolsEraser;
		private System.Windows.Forms.MenuItem menuItemToolsSausage;
		private System.Windows.Forms.MenuItem menuItemToolsSpots;
		private System.Windows.Forms.ContextMenu contextMenuObjs;
		private System.Windows.Forms.MenuItem menuItemObjsDel;
		private System.Windows.Forms.MenuItem menuItemObjsMove;
		private System.Windows.Forms.MenuItem menuItemObjsToA;
		private System.Windows.Forms.MenuItem menuItemObjsToB;
		private System.Windows.Forms.MenuItem menuItemObjsToC;
		private System.Windows.Forms.MenuItem menuItemObjsToD;
		private System.Windows.Forms.MenuItem menuItemObjsAtt;
		private System.Windows.Forms.MenuItem menuItemObjsCut;
		private System.Windows.Forms.MenuItem menuItemObjsPaste;
		private System.Windows.Forms.ContextMenu contextMenuSpots;
		private System.Windows.Forms.MenuItem menuItemSpotsDel;
		private System.Windows.Forms.MenuItem menuItemToolsRuler;
		private System.Windows.Forms.MenuItem menuItemSpotsLcmOnly;
		private System.Windows.Forms.MenuItem menuItemSpotsDelObj;
		private System.Windows.Forms.MenuItem menuItemObjsDelAll;
		private System.Windows.Forms.MenuItem menuItemObjsLcmOnly;
		private System.Windows.Forms.MenuItem menuItemSpotsMove;
		private System.Windows.Forms.MenuItem menuItemSpotsToA;
		private System.Windows.Forms.MenuItem menuItemSpotsToB;
		private System.Windows.Forms.MenuItem menuItemSpotsToC;
		private System.Windows.Forms.MenuItem menuItemSpotsToD;
		private System.Windows.Forms.MenuItem menuItemSpotsDelAll;
		/// <summary>
		/// Set in Load when the container reports any cap locations; it decides whether the LCM
		/// Only menu entry can be toggled for shapes other than lines and polygons.
		/// </summary>
		private bool CapsEnabled = false;

		protected P3api api;
		private Form parentForm;
		private string pictureFilename;
		/// <summary>
		/// Set by the constructor and by ResizePicture; only ResizePicture reads it.
		/// </summary>
		private float zoom;
		/// <summary>
		/// Built in Load; every item operation goes through it. It stays null if Load never gets
		/// that far, and UpdateStaticOverlay then does nothing.
		/// </summary>
		private DIGraphics dig;
		/// <summary>
		/// The base bitmap, including any baked-in text and scale bar but never the items; it
		/// restores the display on each overlay redraw and supplies the pixels the eraser puts
		/// back.
		/// </summary>
		private Image imageOriginal;
		private string imageName;
		private string imageNotes;
		private string imageObj;
		/// <summary>
		/// Read from the image properties and used as stage = pixel * imageScale + origin. With
		/// scale 0.5 and imageX 100, a click at x = 40 maps to 120. If a property is missing the
		/// value stays 0.
		/// </summary>
		private float imageScale;
		private float imageX;
		private float imageY;
		/// <summary>
		/// Pixel size of the loaded image, passed to dig as bounds on every mouse call.
		/// </summary>
		private int imageW;
		private int imageH;
		/// <summary>
		/// Re-read from the api on each mouse press, so a tool chosen in another window applies
		/// here on the next click.
		/// </summary>
		private drawingTool _drawTool;
		/// <summary>
		/// The tool in force at the last press; MouseUp goes back to it after a MOVE ends.
		/// </summary>
		private drawingTool savedDrawingTool;
		/// <summary>
		/// startPoint is where the left button went down, lastPoint the latest press or move
		/// position; both are in picture pixels, and the menu handlers act at lastPoint.
		/// </summary>
		private Point startPoint;
		private Point lastPoint;
		private Point startSelectionPoint;
		private Point endSelectionPoint;
		private Point lpd;
		private int lastButton;
		private bool savTrackballOn;
		public bool ctrlKeyDown;
		/// <summary>
		/// Limits move previews to one redraw every 0.2 s of drag.
		/// </summary>
		private TestTimer moveTimer;
		private bool moveTimerStarted;
		/// <summary>
		/// Line colours of the active capture group, fetched on each press; cutColor draws the
		/// circle preview.
		/// </summary>
		private Color cutColor;
		private Color lcmColor;
		/// <summary>
		/// Outlines of the selected items in capture groups 0 to 3 (shown as A to D). They are
		/// filled when the selection tool picks an item, drawn during a move, and emptied on every
		/// mouse up.
		/// </summary>
		private ArrayList pointsA;
		private ArrayList pointsB;
		private ArrayList pointsC;
		private ArrayList pointsD;
		/// <summary>
		/// The eraser size split into two halves around the cursor. For size 7, lobound is 3 and
		/// upbound 4, so the preview circle starts 3 pixels left and above the cursor and is 7
		/// pixels wide.
		/// </summary>
		private int lobound;
		private int upbound;
		/// <summary>
		/// Slide type of the active slide, read at each press; an OPAQUENOCELL slide makes freehand
		/// previews use the LCM colour.
		/// </summary>
		private materialType currentSlideType;

		/// <summary>
		/// Used by the designer; the four-argument constructor below chains to it so the controls
		/// exist before the fields are set.
		/// </summary>
		public Snapshotform1()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Opens the Static Image window on a picture file; zoom is the current zoom factor.
		/// </summary>
		public Snapshotform1(P3api api, int zoom, string pictureFilename, Form parentForm) : this()
		{
			this.api = api;
			this.zoom = zoom;
			this.pictureFilename = pictureFilename;
			this.parentForm = parentForm;
			// The api keeps this delegate and calls UpdateStaticOverlay through it. Dispose
			// removes it again; a new delegate with the same target and method matches the stored
			// one.
			api.UpdateSnapOverlay += new UpdateOverlayEventHandler(UpdateStaticOverlay);
			moveTimer = new TestTimer();
			pointsA = new ArrayList();
			pointsB = new ArrayList();
			pointsC = new ArrayList();
			pointsD = new ArrayList();
		}

		/// <summary>
		/// Runs whether or not disposing is true: it frees both bitmaps, detaches from the api and
		/// tells the api the static image has closed, and only then releases the designer
		/// components.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (null != pictureBox1.Image)
			{
				pictureBox1.Image.Dispose();
				pictureBox1.Image = null;
			}
			if (null != imageOriginal)
			{
				imageOriginal.Dispose();
				imageOriginal = null;
			}
			api.UpdateSnapOverlay -= new UpdateOverlayEventHandler(UpdateStaticOverlay);
			api.ClosedStaticImage();
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		// We override this method in a form to capture the the key events
		// Note that this method is called for all keys even arrow keys.
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{				
			// The switch matches the whole key combination, so Ctrl+Shift+A does not count as
			// Ctrl+A. After any case, the base class still gets the key.
			if (msg.Msg == WM_KEYDOWN || msg.Msg == WM_SYSKEYDOWN)
			{
				switch (keyData)
				{
					// Escape is handed to the main form to handle.
					case Keys.Escape:  //27 VK_ESCAPE
						api.GiveKeyToMainform(keyData);
						break;
					case Keys.Delete:  //46 VK_DELETE
						// Afterwards the overview and this window are both redrawn so neither
						// shows the removed items.
						api.DeleteItemsInGroup(-1, -1);	// delete all items from all groups
						api.UpdateOverview();
						UpdateStaticOverlay();
						break;
					// Pressing Ctrl alone arrives as ControlKey with the Control modifier. The
					// flag makes later clicks add to the selection and is cleared by KeyUp,
					// LostFocus or a right click.
					case Keys.ControlKey | Keys.Control:
						ctrlKeyDown = true;
						break;
					// Selects every item in the active capture group only, not in all four.
					case Keys.A | Keys.Control:
					int activeGroup = api.captureGroup.GetActiveCaptureGroup();
					api.SelectItemsInGroup(activeGroup, -1);
					api.UpdateOverview();
					UpdateStaticOverlay();
					break;
				
					case Keys.V | Keys.Control : // paste
						// Pastes at the point of the last press or move, the same point the Paste
						// menu entry uses.
						dig.FindDrawingItemNearLastPoint( contextOperation.PASTE_ITEMS, lastPoint, _drawTool );
						api.UpdateOverview();
						UpdateStaticOverlay();
						break;
					// Ctrl+X acts exactly like Delete here: every item in every group is removed.
					case Keys.X | Keys.Control:
						api.DeleteItemsInGroup(-1, -1);	// delete all items from all groups
						api.UpdateOverview();
						UpdateStaticOverlay();
						break;
					default:
						break;
				}
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// Custom tools use the Win32 handles, picking the LCM variants of pen and circle while the
		/// api is in LCM-only mode; stock tools set the form's Cursor. Any other tool gets the
		/// default arrow.
		/// </summary>
		public override void ResetCursor()
		{
			switch(_drawTool)
			{
				case drawingTool.PANTOOL:
					this.Cursor =Cursors.Hand;
					break;
				case drawingTool.FREEHAND:
					if (api.LcmOnly)
						SetCursor(freehandLcmCursor);
					else
						SetCursor(freehandCursor);
					break;
				case drawingTool.CUTARROW:
					SetCursor(capturelineCursor);
					break;
				case drawingTool.CIRCLE:
					if (api.LcmOnly)
						SetCursor(circleLcmCursor);
					else
						SetCursor(circleCursor);
					break;
				case drawingTool.ERASER:
					this.Cursor =Cursors.Cross;
					break;
				case drawingTool.SELECTIONTOOL:
					this.Cursor =Cursors.Arrow;
					break;
				case drawingTool.MOVE:
					this.Cursor =Cursors.SizeAll;
					break;
				case drawingTool.RULER:
					SetCursor(rulerCursor);
					break;
				case drawingTool.LASERSPOT:
					SetCursor(spotCursor);
					break;
				default:
					this.Cursor =Cursors.Default;
					break;
			}
		}

		/// <summary>
		/// Loads the image, reads its stored properties, bakes in text and scale bar, makes the
		/// display copy, draws the items and, during a snapshot, replaces the picture file with the
		/// annotated copy. Any exception is reported and leaves the form with no image.
		/// </summary>
		private void Snapshotform1_Load(object sender, System.EventArgs e)
		{
			// With an empty file name the form opens blank and no error is shown.
			if (pictureFilename != "")
			{
				try
				{
					// A tiled temporary image takes priority while the api flag is set; the flag
					// is then cleared so the next open uses the picture file. A Bitmap built from
					// a path keeps that file open while the bitmap lives.
					if (File.Exists(api.files.ImageFilePath + CommonConstants.tempTifFilename) && api.usingTiledImageTempFile)
					{
						imageOriginal = new Bitmap(api.files.ImageFilePath + CommonConstants.tempTifFilename);
						api.usingTiledImageTempFile = false;
					}
					else if (File.Exists(pictureFilename))
					{
						// Read through memory, so the picture file stays free for the annotated copy.
						imageOriginal = new Bitmap(new MemoryStream(File.ReadAllBytes(pictureFilename)));
					}
					else
						return;

					// retrieve image specific properties stored inside image properties
					ASCIIEncoding ascii = new ASCIIEncoding();
					// Only ASCII properties (type 2) are used. Their values end with a zero byte,
					// which the Substring drops, and numbers are parsed with the current culture's
					// format. A property that is absent leaves its field at the default: 0 or
					// null.
					string s;
					PropertyItem[] items = imageOriginal.PropertyItems;
					foreach (PropertyItem item in items)
					{
						if (item.Type == 2)
						{
							s = ascii.GetString(item.Value);
							s = s.Substring(0, s.Length-1);
							if (item.Id == 0x22C0)
							{  // Scale
								imageScale = System.Convert.ToSingle(s);                
							}
							else if (item.Id == 0x22BE)
							{  // X start
								imageX = System.Convert.ToSingle(s);                
							}
							else if (item.Id == 0x22BF)
							{  // Y start
								imageY = System.Convert.ToSingle(s);                
							}
							else if (item.Id == 0x22B9)
							{  // Name
								imageName = s;                
							}
							else if (item.Id == 0x22BA)
							{  // Notes
								imageNotes = s;                
							}
							else if (item.Id == 0x22C1)
							{  // Scan Pattern Name and positions
								imageObj = s;
							}
						}
					}

					// Annotate the image   
					if (api.image.ImageAnnotations)
					{
						// The three text lines stack from the top-left corner, each one font
						// height below the last; with a font height of 16 they start at y = 0, 16
						// and 32.
						Font annotationFont = api.image.ImageAnnotationFont;
						SolidBrush annotationBrush = new SolidBrush(api.image.ImageAnnotationColor);

						Graphics g = Graphics.FromImage(imageOriginal);
						
						int x = 0;
						int y = 0;
						g.DrawString(imageName, annotationFont, annotationBrush, x, y);
						y += annotationFont.Height;
						g.DrawString(imageNotes, annotationFont, annotationBrush, x, y);
						y += annotationFont.Height;
						// The scan pattern text is drawn only from its tenth character on; a value
						// of nine characters or fewer, or a missing pattern property, draws an
						// empty line.
						g.DrawString(imageObj != null && imageObj.Length > 9 ? imageObj.Substring(9) : "", annotationFont, annotationBrush, x, y);
						g.Dispose();

						// Save the annotated image if it is not being saved
						// If the image is being saved, it will be saved at the end of the snapshot
						// when the stage is restored
						// The drawscale will be saved
						if (api.snapShooting && !api.GetDrawScale())
						{
							// During a snapshot the annotated image goes to a file named with a
							// trailing underscore. When the scale bar is on, this save is skipped
							// and the one after the scale bar is drawn takes its place, so at most
							// one save runs.
							ImagePropValues ipv_anno = api.GetImagePropValues();
							api.image.SaveImageToFile(pictureFilename + "_",imageOriginal, ipv_anno);
						}
					}
					Memory.ForceGarbageCollection();
				 
					// Resize the picture, the set the picture frame
					// size to the new dimensions of the image.
					int h = this.imageOriginal.Height;
					int w = this.imageOriginal.Width;
					// Kept for the dig mouse calls, which need the image bounds in pixels.
					imageW = w;
					imageH = h;

					// Resize the picture box to shrink the picture
					pictureBox1.Image = imageOriginal;
					// The picture box is sized to the image at 1:1; the form's AutoScroll scrolls
					// anything beyond its client area.
					pictureBox1.Height = h;
					pictureBox1.Width = w;


					// dig works in static-image mode with the origin and scale read above and the
					// box size in pixels, which it needs to map items onto this image.
					dig = new DIGraphics(api);				
					dig.staticImage = true;
					dig.imagex = imageX;
					dig.imagey = imageY;
					dig.imagescale = imageScale;
					dig.boxx = w;
					dig.boxy = h;

					// Do the drawscale here then save the image if applicable
					if (api.GetDrawScale())
					{
						// The scale bar is drawn into imageOriginal, so it stays part of the base
						// image used by every later overlay redraw; the display gets a copy below.
						Graphics gDrawScale = Graphics.FromImage(pictureBox1.Image);
						dig.DrawScale1(gDrawScale, Color.Red);
						gDrawScale.Dispose();
						if (api.snapShooting)
						{
							ImagePropValues ipv = api.GetImagePropValues();
							// The saved copy holds both the text and the scale bar, since both
							// were drawn into the same bitmap.
							api.image.SaveImageToFile(pictureFilename + "_",pictureBox1.Image, ipv);
						}
					}
					// The display is a copy, so items drawn over it leave the base image clean.
					pictureBox1.Image = new Bitmap(imageOriginal);
					pictureBox1.Refresh();

					// Cursor files are named without a folder, so they are looked up relative to
					// the current directory.
					freehandCursor = LoadCursorFromFile("pen.cur");
					circleCursor = LoadCursorFromFile("circle.cur");
					capturelineCursor = LoadCursorFromFile("captureline.cur");
					spotCursor = LoadCursorFromFile("spot.cur");
					rulerCursor = LoadCursorFromFile("ruler.cur");
					freehandLcmCursor = LoadCursorFromFile("penLCM.cur");
					circleLcmCursor = LoadCursorFromFile("circleLCM.cur");

					Graphics g2 = Graphics.FromImage(pictureBox1.Image);
					
					// The last two arguments are the image extent in stage units: 1024 pixels at
					// scale 0.5 gives 512.
					dig.DrawItemsOnStatic(g2,imageScale,imageX,imageY,pictureBox1.Width*imageScale,pictureBox1.Height*imageScale);
					g2.Dispose();
					this.TopMost = false;
					// As an owned window it stays above the parent form and is minimised with it.
					this.Owner = parentForm;
					api.OpenStaticImage();

					if( api != null ) CapsEnabled = (api.container.GetTotalCapLocations()>0) ? true : false;

					if (api.image.ImageAnnotations || api.GetDrawScale())
					{
						// The underscore copy replaces the picture file only when a save can have
						// happened (text or scale bar on) and the picture file can be opened
						// exclusively; otherwise the underscore file remains.
						if (api.snapShooting && !IsFileLocked(pictureFilename))
						{
							// Rename the temporary file w/o the underscore
							if (File.Exists(pictureFilename))
								File.Delete(pictureFilename);
							// The picture file can be replaced because it was read through a
							// memory stream, so imageOriginal does not hold it open.
							File.Move(pictureFilename + "_",pictureFilename);
						}
					}
				}
				catch (System.Exception ex)
				{
					// The message template gets the place and the exception text, is shown and
					// also logged. Both bitmaps are then freed, so later overlay redraws and mouse
					// presses return early.
					String msg = api.GetMessage(FileManager.msgID.IMAGE_MANAGER_ERROR);
					msg = String.Format(msg, "SnapShot:Load", ex.Message);
					MessageBox.Show(msg);
					api.UpdateStatusBarLog(msg, null, null, null);
					if (null != pictureBox1.Image)
					{
						pictureBox1.Image.Dispose();
						pictureBox1.Image = null;
					}
					if (null != imageOriginal)
					{
						imageOriginal.Dispose();
						imageOriginal = null;
					}
				}
			}
		}

		/// <summary>
		/// Designer layout: one picture box wired to the three mouse handlers, and three context
		/// menus (items, spots, tools) whose Index values set their order.
		/// </summary>
		private void InitializeComponent()
		{
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.contextMenuObjs = new System.Windows.Forms.ContextMenu();
			this.menuItemObjsDel = new System.Windows.Forms.MenuItem();
			this.menuItemObjsDelAll = new System.Windows.Forms.MenuItem();
			this.menuItemObjsLcmOnly = new System.Windows.Forms.MenuItem();
			this.menuItemObjsMove = new System.Windows.Forms.MenuItem();
			this.menuItemObjsToA = new System.Windows.Forms.MenuItem();
			this.menuItemObjsToB = new System.Windows.Forms.MenuItem();
			this.menuItemObjsToC = new System.Windows.Forms.MenuItem();
			this.menuItemObjsToD = new System.Windows.Forms.MenuItem();
			this.menuItemObjsAtt = new System.Windows.Forms.MenuItem();
			this.menuItemObjsCut = new System.Windows.Forms.MenuItem();
			this.menuItemObjsPaste = new System.Windows.Forms.MenuItem();
			this.contextMenuTools = new System.Windows.Forms.ContextMenu();
			this.menuItemToolsPan = new System.Windows.Forms.MenuItem();
			this.menuItemToolsFreehand = new System.Windows.Forms.MenuItem();
			this.menuItemToolsCircle = new System.Windows.Forms.MenuItem();
			this.menuItemToolsSausage = new System.Windows.Forms.MenuItem();
			this.menuItemToolsSpots = new System.Windows.Forms.MenuItem();
			this.menuItemToolsSelect = new System.Windows.Forms.MenuItem();
			this.menuItemToolsEraser = new System.Windows.Forms.MenuItem();
			this.menuItemToolsRuler = new System.Windows.Forms.MenuItem();
			this.contextMenuSpots = new System.Windows.Forms.ContextMenu();
			this.menuItemSpotsDelObj = new System.Windows.Forms.MenuItem();
			this.menuItemSpotsDel = new System.Windows.Forms.MenuItem();
			this.menuItemSpotsDelAll = new System.Windows.Forms.MenuItem();
			this.menuItemSpotsLcmOnly = new System.Windows.Forms.MenuItem();
			this.menuItemSpotsMove = new System.Windows.Forms.MenuItem();
			this.menuItemSpotsToA = new System.Windows.Forms.MenuItem();
			this.menuItemSpotsToB = new System.Windows.Forms.MenuItem();
			this.menuItemSpotsToC = new System.Windows.Forms.MenuItem();
			this.menuItemSpotsToD = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.Location = new System.Drawing.Point(0, 0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(1024, 768);
			this.pictureBox1.TabIndex = 2;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseDown);
			this.pictureBox1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseUp);
			this.pictureBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseMove);
			// 
			// contextMenuObjs
			// 
			this.contextMenuObjs.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							 this.menuItemObjsDel,
																							 this.menuItemObjsDelAll,
																							 this.menuItemObjsLcmOnly,
																							 this.menuItemObjsMove,
																							 this.menuItemObjsAtt,
																							 this.menuItemObjsCut,
																							 this.menuItemObjsPaste});
			// 
			// menuItemObjsDel
			// 
			this.menuItemObjsDel.Index = 0;
			this.menuItemObjsDel.Text = "Delete Object(s)";
			this.menuItemObjsDel.Click += new System.EventHandler(this.menuItemObjsDel_Click);
			// 
			// menuItemObjsDelAll
			// 
			this.menuItemObjsDelAll.Index = 1;
			this.menuItemObjsDelAll.Text = "Delete Spots In Object";
			this.menuItemObjsDelAll.Click += new System.EventHandler(this.menuItemObjsDelAll_Click);
			// 
			// menuItemObjsLcmOnly
			// 
			this.menuItemObjsLcmOnly.Index = 2;
			this.menuItemObjsLcmOnly.Text = "LCM Only";
			this.menuItemObjsLcmOnly.Click += new System.EventHandler(this.menuItemObjsLcmOnly_Click);
			// 
			// menuItemObjsMove
			// 
			this.menuItemObjsMove.Index = 3;
			this.menuItemObjsMove.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							  this.menuItemObjsToA,
																							  this.menuItemObjsToB,
																							  this.menuItemObjsToC,
																							  this.menuItemObjsToD});
			this.menuItemObjsMove.Text = "Move Object(s) To Capture Group";
			// 
			// menuItemObjsToA
			// 
			this.menuItemObjsToA.Index = 0;
			this.menuItemObjsToA.Text = "A";
			this.menuItemObjsToA.Click += new System.EventHandler(this.menuItemObjsToA_Click);
			// 
			// menuItemObjsToB
			// 
			this.menuItemObjsToB.Index = 1;
			this.menuItemObjsToB.Text = "B";
			this.menuItemObjsToB.Click += new System.EventHandler(this.menuItemObjsToB_Click);
			// 
			// menuItemObjsToC
			// 
			this.menuItemObjsToC.Index = 2;
			this.menuItemObjsToC.Text = "C";
			this.menuItemObjsToC.Click += new System.EventHandler(this.menuItemObjsToC_Click);
			// 
			// menuItemObjsToD
			// 
			this.menuItemObjsToD.Index = 3;
			this.menuItemObjsToD.Text = "D";
			this.menuItemObjsToD.Click += new System.EventHandler(this.menuItemObjsToD_Click);
			// 
			// menuItemObjsAtt
			// 
			this.menuItemObjsAtt.Index = 4;
			this.menuItemObjsAtt.Text = "IR Capture Object(s)";
			this.menuItemObjsAtt.Click += new System.EventHandler(this.menuItemObjsAtt_Click);
			// 
			// menuItemObjsCut
			// 
			this.menuItemObjsCut.Index = 5;
			this.menuItemObjsCut.Text = "UV Cut Object(s)";
			this.menuItemObjsCut.Click += new System.EventHandler(this.menuItemObjsCut_Click);
			// 
			// menuItemObjsPaste
			// 
			this.menuItemObjsPaste.Index = 6;
			this.menuItemObjsPaste.Text = "Paste Object(s)";
			this.menuItemObjsPaste.Click += new System.EventHandler(this.menuItemObjsPaste_Click);
			// 
			// contextMenuTools
			// 
			this.contextMenuTools.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							  this.menuItemToolsPan,
																							  this.menuItemToolsFreehand,
																							  this.menuItemToolsCircle,
																							  this.menuItemToolsSausage,
																							  this.menuItemToolsSpots,
																							  this.menuItemToolsSelect,
																							  this.menuItemToolsEraser,
																							  this.menuItemToolsRuler});
			// 
			// menuItemToolsPan
			// 
			this.menuItemToolsPan.Index = 0;
			this.menuItemToolsPan.Text = "Move stage";
			this.menuItemToolsPan.Click += new System.EventHandler(this.menuItemToolsPan_Click);
			// 
			// menuItemToolsFreehand
			// 
			this.menuItemToolsFreehand.Index = 1;
			this.menuItemToolsFreehand.Text = "Draw freehand";
			this.menuItemToolsFreehand.Click += new System.EventHandler(this.menuItemToolsFreehand_Click);
			// 
			// menuItemToolsCircle
			// 
			this.menuItemToolsCircle.Index = 2;
			this.menuItemToolsCircle.Text = "Draw circle";
			this.menuItemToolsCircle.Click += new System.EventHandler(this.menuItemToolsCircle_Click);
			// 
			// menuItemToolsSausage
			// 
			this.menuItemToolsSausage.Index = 3;
			this.menuItemToolsSausage.Text = "Draw line of IR Capture spots";
			this.menuItemToolsSausage.Click += new System.EventHandler(this.menuItemToolsSausage_Click);
			// 
			// menuItemToolsSpots
			// 
			this.menuItemToolsSpots.Index = 4;
			this.menuItemToolsSpots.Text = "IR Capture Spot";
			this.menuItemToolsSpots.Click += new System.EventHandler(this.menuItemToolsSpots_Click);
			// 
			// menuItemToolsSelect
			// 
			this.menuItemToolsSelect.Index = 5;
			this.menuItemToolsSelect.Text = "Select drawing item(s)";
			this.menuItemToolsSelect.Click += new System.EventHandler(this.menuItemToolsSelect_Click);
			// 
			// menuItemToolsEraser
			// 
			this.menuItemToolsEraser.Index = 6;
			this.menuItemToolsEraser.Text = "Eraser";
			this.menuItemToolsEraser.Click += new System.EventHandler(this.menuItemToolsEraser_Click);
			// 
			// menuItemToolsRuler
			// 
			this.menuItemToolsRuler.Index = 7;
			this.menuItemToolsRuler.Text = "Ruler";
			this.menuItemToolsRuler.Click += new System.EventHandler(this.menuItemToolsRuler_Click);
			// 
			// contextMenuSpots
			// 
			this.contextMenuSpots.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							  this.menuItemSpotsDelObj,
																							  this.menuItemSpotsDel,
																							  this.menuItemSpotsDelAll,
																							  this.menuItemSpotsLcmOnly,
																							  this.menuItemSpotsMove});
			// 
			// menuItemSpotsDelObj
			// 
			this.menuItemSpotsDelObj.Index = 0;
			this.menuItemSpotsDelObj.Text = "Delete Object(s)";
			this.menuItemSpotsDelObj.Click += new System.EventHandler(this.menuItemSpotsDelObj_Click);
			// 
			// menuItemSpotsDel
			// 
			this.menuItemSpotsDel.Index = 1;
			this.menuItemSpotsDel.Text = "Delete Spot";
			this.menuItemSpotsDel.Click += new System.EventHandler(this.menuItemSpotsDel_Click);
			// 
			// menuItemSpotsDelAll
			// 
			this.menuItemSpotsDelAll.Index = 2;
			this.menuItemSpotsDelAll.Text = "Delete Spots In Object";
			this.menuItemSpotsDelAll.Click += new System.EventHandler(this.menuItemSpotsDelAll_Click);
			// 
			// menuItemSpotsLcmOnly
			// 
			this.menuItemSpotsLcmOnly.Index = 3;
			this.menuItemSpotsLcmOnly.Text = "LCM Only";
			this.menuItemSpotsLcmOnly.Click += new System.EventHandler(this.menuItemSpotsLcmOnly_Click);
			// 
			// menuItemSpotsMove
			// 
			this.menuItemSpotsMove.Index = 4;
			this.menuItemSpotsMove.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							  this.menuItemSpotsToA,
																							  this.menuItemSpotsToB,
																							  this.menuItemSpotsToC,
																							  this.menuItemSpotsToD});
			this.menuItemSpotsMove.Text = "Move Object(s) To Capture Group";
			// 
			// menuItemSpotsToA
			// 
			this.menuItemSpotsToA.Index = 0;
			this.menuItemSpotsToA.Text = "A";
			this.menuItemSpotsToA.Click += new System.EventHandler(this.menuItemSpotsToA_Click);
			// 
			// menuItemSpotsToB
			// 
			this.menuItemSpotsToB.Index = 1;
			this.menuItemSpotsToB.Text = "B";
			this.menuItemSpotsToB.Click += new System.EventHandler(this.menuItemSpotsToB_Click);
			// 
			// menuItemSpotsToC
			// 
			this.menuItemSpotsToC.Index = 2;
			this.menuItemSpotsToC.Text = "C";
			this.menuItemSpotsToC.Click += new System.EventHandler(this.menuItemSpotsToC_Click);
			// 
			// menuItemSpotsToD
			// 
			this.menuItemSpotsToD.Index = 3;
			this.menuItemSpotsToD.Text = "D";
			this.menuItemSpotsToD.Click += new System.EventHandler(this.menuItemSpotsToD_Click);
			// 
			// Snapshotform1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(1041, 781);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.pictureBox1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
			this.Name = "Snapshotform1";
			this.Text = "Static Image";
			this.GotFocus += new System.EventHandler(this.Snapshotform1_GotFocus);
			this.Load += new System.EventHandler(this.Snapshotform1_Load);
			this.LostFocus += new System.EventHandler(this.Snapshotform1_LostFocus);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Snapshotform1_KeyUp);
			this.ResumeLayout(false);
		}

		// return true if the file is locked, false otherwise
		private bool IsFileLocked(string filename)
		{
			// Tries an exclusive read-write open; any IOException, including a missing file,
			// counts as locked. Other exceptions, such as an access refusal, pass to the caller.
			FileInfo file = new FileInfo(filename);
			FileStream stream = null;

			try
			{
				stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
			}
			catch (IOException)
			{
				//the file is unavailable because it is:
				//still being written to
				//or being processed by another thread
				//or does not exist (has already been processed)
				return true;
			}
			finally
			{
				// The test stream is closed in every case so the check itself does not block the
				// following delete and move.
				if (stream != null)
					stream.Close();
			}

			//file is not locked
			return false;
		}

		private void hScrollBar1_ValueChanged(object sender, System.EventArgs e)
		{
		}

		private void vScrollBar1_ValueChanged(object sender, System.EventArgs e)
		{
		}
   
		/// <summary>
		/// Shows a thumbnail of the picture file scaled from the current picture box size, not the
		/// image size: a 1000 by 800 box at zoom 0.5 gives 500 by 400. The box keeps its size, and
		/// the thumbnail has no items drawn on it.
		/// </summary>
		public void ResizePicture(float zoomnew)
		{
			this.zoom = zoomnew;
			float imageWidthFP = pictureBox1.Width * zoom;
			Int32 imageWidth = (Int32)imageWidthFP;
			float imageHeightFP = pictureBox1.Height * zoom;
			Int32 imageHeight = (Int32)imageHeightFP;

			if (pictureFilename != "")
			{
				// Resize the picture, the set the picture frame
				// size to the new dimensions of the image.
				try
				{
					// This bitmap holds the picture file open until it is disposed a few lines
					// below, after the thumbnail has been taken.
					Image displayImage = new Bitmap(pictureFilename);
					Image thumbImage = displayImage.GetThumbnailImage(imageWidth, imageHeight, null, new System.IntPtr());

					// Resize the picture box to shrink the picture; the picture it replaces is freed.
					Image previousImage = pictureBox1.Image;
					pictureBox1.Image = thumbImage;
					if (previousImage != null)
						previousImage.Dispose();
					displayImage.Dispose();
					pictureBox1.Refresh();
				}
				catch (System.Exception ex)
				{
					String msg = api.GetMessage(FileManager.msgID.IMAGE_MANAGER_ERROR);
					MessageBox.Show(String.Format(msg,"SnapShot:ResizePicture", ex.Message));
				}
			}
		}
						
		/// <summary>
		/// Handles a press in three stages: a right click opens one of three menus, the selection
		/// tool selects or clears items, and the press then goes to dig for every tool. Press state
		/// is refreshed from the api first.
		/// </summary>
		private void pictureBox1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			currentSlideType = api.GetActiveSlidesType();
			api.GetDrawingTool(ref _drawTool);
			savedDrawingTool = _drawTool;
			this.ResetCursor();
			int activeGroup = api.captureGroup.GetActiveCaptureGroup();
			api.captureGroup.GetLineColors(activeGroup, ref cutColor, ref lcmColor);				

			// Converts the click into stage coordinates for the item search; for example, scale 2
			// and imageX 500 turn pixel 10 into 520.
			float unit = imageScale;
			float ox = e.X*unit + imageX;
			float oy = e.Y*unit + imageY;
			PointF p = new PointF(ox, oy);
			DrawingItem foundItem = null;
			DrawingItem item = null;
			Int32 spotIndex = -1;
			bool exit = false;

			// Recorded before the image check, so even a press on an empty window moves the point
			// later menu actions use.
			lastPoint.X = e.X;
			lastPoint.Y = e.Y;
			lpd.X = e.X;
			lpd.Y = e.Y;

			// if there is no image, we are done
			if (null == pictureBox1.Image)
				return;

			// create a graphics for the picture
			Graphics g1 = Graphics.FromImage(pictureBox1.Image);			
			
			//display the popup tool menu
			if(e.Button == MouseButtons.Right)
			{
				// Clears the flag for a control key on right click
				// since the right click doesn't always send a MouseUp or KeyUp message
				ctrlKeyDown = false;

				// Groups are searched in order 0 to 3 and the first group with a spot or item near
				// the click decides the menu.
				for (int k=0; k<4; k++)
				{
					foundItem = api.captureGroup.FindDrawingItemNearPoint(k, p);
					spotIndex = api.captureGroup.FindLaserSpotIndexNearPoint(k, p);

					// retrieve the index for the capture group from the drawingitems index
					int l =0;
					// Finds the found item's index within its group; the index is used only when
					// an item was found.
					for (; l < api.captureGroup.NumberItems(k); l++)
					{
						item = api.captureGroup.GetDrawingItem(k, l);
						if (item == foundItem)
							break;
					}

					// A spot near the click takes precedence over its item and opens the spot
					// menu.
					if(spotIndex!= -1)
					{
						if( foundItem != null )
						{
							dig.DeselectAndSelectItems(g1, k, l, 1f, imageW, imageH, ctrlKeyDown);
							// Lines and polygons are always LCM only, so the entry is shown
							// checked and locked. Other shapes can be toggled only when cap
							// locations exist.
							if (foundItem.Primitive.Type == drawingPrimitiveTypes.LINE || foundItem.Primitive.Type == drawingPrimitiveTypes.POLYGON)
							{
								menuItemSpotsLcmOnly.Checked = true;
								menuItemSpotsLcmOnly.Enabled = false;
							}
							else if ( CapsEnabled )
							{
								menuItemSpotsLcmOnly.Checked = foundItem.LCMOnlyItem;
								menuItemSpotsLcmOnly.Enabled = true;
							}
							else
							{
								menuItemSpotsLcmOnly.Checked = false;
								menuItemSpotsLcmOnly.Enabled = false;
							}
						}
						else
						{
							menuItemSpotsLcmOnly.Checked = false;
							menuItemSpotsLcmOnly.Enabled = false;
						}
						// The overlay is redrawn before the menu opens so the new selection is
						// visible behind it.
						this.UpdateStaticOverlay();
						DisplayContextMenuSpots( e.X, e.Y);
						exit = true;
						break;
					}

					else if(foundItem != null)
					{
						dig.DeselectAndSelectItems(g1, k, l, 1f, imageW, imageH, ctrlKeyDown);
						if (foundItem.Primitive.Type == drawingPrimitiveTypes.LINE || foundItem.Primitive.Type == drawingPrimitiveTypes.POLYGON)
						{
							menuItemObjsLcmOnly.Checked = true;
							menuItemObjsLcmOnly.Enabled = false;
						}
						else if ( CapsEnabled )
						{
							menuItemObjsLcmOnly.Checked = foundItem.LCMOnlyItem;
							menuItemObjsLcmOnly.Enabled = true;
						}
						else
						{
							menuItemObjsLcmOnly.Checked = false;
							menuItemObjsLcmOnly.Enabled = false;
						}
						this.UpdateStaticOverlay();
						DisplayContextMenuObjs(e.X, e.Y);
						exit = true;
						break;
					}
				}
				g1.Dispose();
				
				if (exit)
					return;

				// Nothing was near the click, so the tool menu opens instead.
				if (e.Button == MouseButtons.Right)
					DisplayContextMenuTools(e.X, e.Y);

				return;
			}
			else if(_drawTool == drawingTool.SELECTIONTOOL)
			{
				// Only the first group with an item near the click is used; that item is selected
				// (added to the selection while Ctrl is held).
				for (int k=0; k<4; k++)
				{
					foundItem = api.captureGroup.FindDrawingItemNearPoint(k, p);
					if (foundItem != null)
					{
						for (int l =0; l < api.captureGroup.NumberItems(k); l++)
						{
							item = api.captureGroup.GetDrawingItem(k, l);
							if (item == foundItem)
							{								
								dig.DeselectAndSelectItems(g1, k, l, 1f, imageW, imageH, ctrlKeyDown);
								dig.FindDrawingItemNearLastPoint(
									contextOperation.NO_CONTEXT_OPERATION, lastPoint, _drawTool);
								// The tool is read again after the dig call so any tool the api
								// now reports, such as MOVE, governs the rest of this drag; the
								// selected outlines are then stored for the move preview.
								api.GetDrawingTool(ref _drawTool);
								FillSelectedMoveArrayLists();
								break;
							}
						}
						break;
					}
				}
				// Deselect all items if not found
				if (foundItem == null)
				{
					// A click on empty space with the selection tool clears every selection.
					dig.DeselectAndSelectItems(g1, -1, -1, 1f, imageW, imageH, ctrlKeyDown);
				}
			}
			// While the hardware thread runs, presses are not passed on, and startPoint keeps its
			// old value.
			if( api != null && api.hardware.ThreadRunning() )
			{
				g1.Dispose();
				return;
			}

			// Drawing scale 1 is passed because the picture box shows the image at 1:1.
			dig.ProcessMouseDown(g1, e.X, e.Y, (int)e.Button, _drawTool, 1f, imageW, imageH);

			if(_drawTool == drawingTool.PANTOOL)
			{
				// do nothing
			}
			else if (_drawTool == drawingTool.LASERSPOT)
			{
				pictureBox1.Invalidate();
				api.UpdateOverlay();
			}
			// Note: A way to clean up the eraser line would be to take a copy of a
			// ruler line. If the points on that line were within the eraser region
			// check again with that smaller region. This would eliminate the stray lines.
			// it would not adjust for the stray dots. These could be removed by drawing
			// white dots over the existing spot color. This would require the drawing item
			// to know the color of the spot.
			else if(_drawTool == drawingTool.ERASER)
			{
				// The circle drawn below goes to the window only, so the next Invalidate wipes it;
				// it previews the eraser area.
				lobound = (int) api.captureGroup.EraserSize/2;
				upbound = (int) api.captureGroup.EraserSize - lobound;

				// erase any existing square
				pictureBox1.Invalidate();
				pictureBox1.Update();

				Graphics g2 = pictureBox1.CreateGraphics(); // Graphics for window
				SolidBrush brush = new SolidBrush(Color.White);   
				g2.FillEllipse(brush,e.X-lobound,e.Y-lobound,lobound+upbound,lobound+upbound);
				brush.Dispose();
				g2.Dispose();
			}
			g1.Dispose();
	       
			// startPoint is the anchor for the circle and selection previews and for the move
			// offset.
			startPoint.X = e.X;
			startPoint.Y = e.Y;
			lastButton = (int)e.Button;
			lastPoint = startPoint;
		}

		private void pictureBox1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Only left-button drags draw; plain hovering does nothing, not even a status update.
			if (e.Button != MouseButtons.Left)
				return;

			// The status bar shows picture pixel coordinates, not stage coordinates.
			string statustext="(x, y)=(" + e.X.ToString() + "," + e.Y.ToString() + ")";
			UpdateStatus(statustext);
			if (api != null && api.hardware.ThreadRunning())
				return;
			int activeGroup = api.captureGroup.GetActiveCaptureGroup();

			if(_drawTool == drawingTool.PANTOOL)
			{
				return;
			}

			// Each step draws twice: a segment straight onto the window for instant feedback, then
			// dig records the point and draws into the display bitmap.
			if (_drawTool == drawingTool.FREEHAND || _drawTool == drawingTool.CUTARROW)
			{
				#region Draw Line in pictureBox
				// draw the line in the visible picture					
				if (api != null)
				{										
					Color c = Color.Red;
					Color lcm = Color.Red;
					Graphics g2 = pictureBox1.CreateGraphics(); // Graphics for window
					api.captureGroup.GetLineColors(activeGroup, ref c, ref lcm);
					// The LCM colour is used for the capture-line tool, in LCM-only mode, or on an
					// OPAQUENOCELL slide; otherwise the cut colour.
					if (_drawTool == drawingTool.CUTARROW || api.LcmOnly ||
						currentSlideType == materialType.OPAQUENOCELL)
						c = lcm;
				
					Pen p = new Pen(c);
					
					g2.DrawLine(p,lastPoint.X,lastPoint.Y, e.X, e.Y);
					p.Dispose();
					g2.Dispose();
				}
				#endregion			
				    
				// draw the line in the image 
				if (null != pictureBox1.Image)
				{
					Graphics g1 =Graphics.FromImage(pictureBox1.Image);

					dig.ProcessMouseMove(g1, e.X, e.Y, (int)e.Button, ctrlKeyDown, _drawTool, 1f, imageW, imageH);
					g1.Dispose();
				}
			}
			else if(_drawTool == drawingTool.ERASER)
			{
				// erase any existing square
				pictureBox1.Invalidate();
				pictureBox1.Update();

				Graphics g2 = pictureBox1.CreateGraphics(); // Graphics for window
				SolidBrush brush = new SolidBrush(Color.White);   
				g2.FillEllipse(brush,e.X-lobound,e.Y-lobound,lobound+upbound,lobound+upbound);
				brush.Dispose();
				g2.Dispose();

				// draw the line in the image 
				if (null != pictureBox1.Image)
				{
					Graphics g1 = Graphics.FromImage(pictureBox1.Image);

					// dig gets no graphics, so it only updates the items; the pixels come back
					// from the clean image, which also removes item lines under the square.
					dig.ProcessMouseMove(null, e.X, e.Y, (int)e.Button, ctrlKeyDown, _drawTool, 1f, imageW, imageH);
					// draw the line in the image 
					EraseSquare(g1, e.X, e.Y, (int)api.captureGroup.EraserSize);
					g1.Dispose();
				}
			}
			else if(_drawTool == drawingTool.CIRCLE || _drawTool == drawingTool.SELECTIONTOOL)
			{
				// erase any existing square
				pictureBox1.Invalidate();
				pictureBox1.Update();
			
				Graphics g2 = pictureBox1.CreateGraphics(); // Graphics for window
				if (_drawTool == drawingTool.CIRCLE)
				{
					Pen circlePen = new Pen(cutColor);
					// The drag box is forced square using the larger side and keeping each sign:
					// from (10,10) to (40,20), x is 30 and y 10, so y becomes 30.
					int xdiam = e.X - startPoint.X;
					int ydiam = e.Y - startPoint.Y;
					if (Math.Abs(xdiam) > Math.Abs(ydiam))
						ydiam = (ydiam > 0 ? 1 : -1) * Math.Abs(xdiam);
					else
						xdiam = (xdiam > 0 ? 1 : -1) * Math.Abs(ydiam);
					g2.DrawEllipse(circlePen, startPoint.X, startPoint.Y, xdiam, ydiam);
					circlePen.Dispose();
				}
				else
				{
					Pen selectpen = new Pen(Color.White);
					float [] dashValues ={2, 10};  
			
					// Create a dotted pen.
					selectpen.DashStyle  = DashStyle.Dash;
					selectpen.DashPattern = dashValues;

					// The box is rebuilt from its top-left corner so any drag direction works:
					// from (50,50) to (20,70) it is x 20, y 50, 30 wide and 20 high.
					int xpos = e.X>startPoint.X ? startPoint.X : e.X;
					int ypos = e.Y>startPoint.Y ? startPoint.Y : e.Y;
					int xdim = Math.Abs(e.X-startPoint.X);
					int ydim = Math.Abs(e.Y-startPoint.Y);
					g2.DrawRectangle(selectpen,xpos,ypos,xdim,ydim);
					selectpen.Dispose();
				}
				
				g2.Dispose();
			}
			else if( _drawTool == drawingTool.MOVE )
			{
				// The offset is measured from the press point, not from the last move.
				DrawMoveObjects (e.X-startPoint.X, e.Y-startPoint.Y);
			}
			
			// Stored after drawing so the next freehand segment starts where this one ended.
			lastPoint.X = e.X;
			lastPoint.Y = e.Y;
			lpd.X = e.X;
			lpd.Y = e.Y;
		}

		private void pictureBox1_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The stored move outlines are cleared after the mouse-up work so each drag starts
			// without them.
			MouseUp(e.X, e.Y);
			this.pictureBox1.Invalidate();

			// Clear the ArrayLists that hold the original positions of the items being moved
			pointsA.Clear();
			pointsB.Clear();
			pointsC.Clear();
			pointsD.Clear();
		}

		/// <summary>
		/// Finishes the current tool's action and refreshes the other views; does nothing while the
		/// hardware thread runs or no image is loaded.
		/// </summary>
		private void MouseUp(int ex, int ey)
		{
			if( api != null && api.hardware.ThreadRunning() ) return ;
			if (null == pictureBox1.Image)
				return;

			// create a graphics for the picture
			Graphics g1 = Graphics.FromImage(pictureBox1.Image);

			// don't handle mouse up event for all operations since some are just screen
			// update operations
			if (_drawTool != drawingTool.SELECTIONTOOL)
			{
				// The selection tool is left out because its work was done on the press.
				dig.ProcessMouseUp(g1, ex, ey, this.ctrlKeyDown, _drawTool, 1f, imageW, imageH);
			}
				
			if(_drawTool == drawingTool.MOVE)
			{
				api.UpdateStatusBar("Ready", null, null, null);
				// After a move the earlier tool returns, unless the drag began in MOVE, which
				// becomes the selection tool.
				if(savedDrawingTool == drawingTool.MOVE) 
					savedDrawingTool = drawingTool.SELECTIONTOOL;
				SetDrawingTool(savedDrawingTool);
				// update the static object outlines
				api.UpdateSelectControl();
				api.UpdateOverlay();
				this.UpdateStaticOverlay();
			}
			else if(_drawTool == drawingTool.PANTOOL)
			{
				// do nothing
			}
			else if(_drawTool == drawingTool.FREEHAND || _drawTool == drawingTool.CUTARROW 
				|| _drawTool == drawingTool.CIRCLE)
			{
				this.pictureBox1.Invalidate();
				api.UpdateOverlay();
			}
			else if( _drawTool == drawingTool.SELECTIONTOOL )
			{
				api.UpdateSelectControl();
				api.UpdateOverlay();
				this.UpdateStaticOverlay();
			}
			else if(_drawTool == drawingTool.ERASER)
			{
				api.UpdateOverlay();
				this.UpdateStaticOverlay();
			}

			if( savTrackballOn )
			{
				Thread.Sleep(50);
				api.hardware.SetTrackball( savTrackballOn ,null );
			}

			// Every finished action also refreshes the overview and resets the cursor to the
			// default arrow.
			api.UpdateOverview();			
			this.Cursor = Cursors.Default;
			g1.Dispose();
		}

		/// <summary>
		/// Signature for the api's UpdateSnapOverlay event.
		/// </summary>
		public void UpdateStaticOverlay(object sender, System.EventArgs e) 
		{ 
			this.UpdateStaticOverlay();
		}

		/// <summary>
		/// The base image must be copied first, since it covers the whole display copy; items drawn
		/// before it would be wiped.
		/// </summary>
		private void UpdateStaticOverlay()
		{
			if (null == pictureBox1.Image || null == imageOriginal || null == dig)
				return;
			
			// create a graphics for the picture
			Graphics g = Graphics.FromImage(pictureBox1.Image);

			// draw the underlying image and connect the annotation
			g.DrawImageUnscaled(imageOriginal, 0, 0);

			dig.DrawItemsOnStatic(g,imageScale,imageX,imageY,pictureBox1.Width*imageScale,pictureBox1.Height*imageScale);
			g.Dispose();
			this.pictureBox1.Invalidate();
		}

		/// <summary>
		/// Restores the display to the clean base image without drawing any items.
		/// </summary>
		private void ClearStaticOverlay() 
		{ 
			if (null == pictureBox1.Image || null == imageOriginal || null == dig)
				return;

			// create a graphics for the picture
			Graphics g = Graphics.FromImage(pictureBox1.Image);

			g.DrawImageUnscaled(imageOriginal, 0, 0);
			g.Dispose();
			this.pictureBox1.Invalidate();
		}

		private void Snapshotform1_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Cleared only if Control is no longer held when a key is released.
			if(! e.Control) ctrlKeyDown= false;
		}

		private void Snapshotform1_LostFocus(object sender, System.EventArgs e)
		{
			// A key release can go to another window, so the flag is cleared here too.
			ctrlKeyDown= false;
		}

		private void Snapshotform1_GotFocus(object sender, System.EventArgs e)
		{
			// Redraws so changes made in other windows while this one was inactive show up.
			UpdateStaticOverlay();
		}

		#region ContextualMenuHandlers
		/// <summary>
		/// The point is in picture box pixels, which is where the menu appears.
		/// </summary>
		protected void DisplayContextMenuObjs(int x, int y)
		{
			System.Drawing.Point p = new System.Drawing.Point(x, y);
			contextMenuObjs.Show(pictureBox1, p);
		}

		/// <summary>
		/// Context actions act at lastPoint, the press that opened the menu.
		/// </summary>
		private void menuItemObjsAtt_Click(object sender, System.EventArgs e)
		{
			dig.FindDrawingItemNearLastPoint( contextOperation.ADD_TO_ATTACH, lastPoint, _drawTool );
		}

		private void menuItemObjsCut_Click(object sender, System.EventArgs e)
		{
			dig.FindDrawingItemNearLastPoint( contextOperation.ADD_TO_CUT, lastPoint, _drawTool );
		}

		private void menuItemObjsDel_Click(object sender, System.EventArgs e)
		{
			dig.FindDrawingItemNearLastPoint( contextOperation.DELETE_ITEM, lastPoint, _drawTool );
			this.UpdateStaticOverlay();
		}

		private void menuItemObjsPaste_Click(object sender, System.EventArgs e)
		{
			dig.FindDrawingItemNearLastPoint( contextOperation.PASTE_ITEMS, lastPoint, _drawTool );
			this.UpdateStaticOverlay();
		}

		private void menuItemObjsToA_Click(object sender, System.EventArgs e)
		{
			MoveObjectToCaptureGroup(0);
		}

		private void menuItemObjsToB_Click(object sender, System.EventArgs e)
		{
			MoveObjectToCaptureGroup(1);
		}

		private void menuItemObjsToC_Click(object sender, System.EventArgs e)
		{
			MoveObjectToCaptureGroup(2);
		}

		private void menuItemObjsToD_Click(object sender, System.EventArgs e)
		{
			MoveObjectToCaptureGroup(3);
		}

		/// <summary>
		/// Group indexes 0 to 3 match menu entries A to D. The last point is given to dig first
		/// because the move acts on the item there.
		/// </summary>
		private void MoveObjectToCaptureGroup(int groupindex)
		{
			dig.SetLastPoint(lastPoint);
			dig.MoveObjectToCaptureGroup(null, groupindex, 1f, pictureBox1.Width, pictureBox1.Height);
			api.UpdateOverlay();
			this.UpdateStaticOverlay();
		}

		private void menuItemObjsDelAll_Click(object sender, System.EventArgs e)
		{
			dig.FindDrawingItemNearLastPoint( contextOperation.DELETE_ALL_SPOT_FROM_OBJECT, lastPoint, _drawTool );
			this.UpdateStaticOverlay();
		}

		private void menuItemObjsLcmOnly_Click(object sender, System.EventArgs e)
		{
			dig.FindDrawingItemNearLastPoint( contextOperation.CHANGE_LASER_ON, lastPoint, _drawTool );
			this.UpdateStaticOverlay();
		}

		/// <summary>
		/// Checks the entry for the tool the api reports; any other tool, selection and MOVE
		/// included, checks Select.
		/// </summary>
		protected void DisplayContextMenuTools(int x, int y)
		{
			ResetMenuToolsCheckboxes();
			drawingTool tempDrawTool = drawingTool.NO_TOOL;
			api.GetDrawingTool(ref tempDrawTool);
			switch(tempDrawTool)
			{
				case drawingTool.PANTOOL:
					menuItemToolsPan.Checked=true;
					break;
				case drawingTool.FREEHAND:
					menuItemToolsFreehand.Checked=true;
					break;
				case drawingTool.CUTARROW:
					menuItemToolsSausage.Checked=true;
					break;
				case drawingTool.LASERSPOT:
					menuItemToolsSpots.Checked=true;
					break;
				case drawingTool.CIRCLE:
					menuItemToolsCircle.Checked=true;
					break;
				case drawingTool.RULER:
					menuItemToolsRuler.Checked=true;
					break;
				case drawingTool.ERASER:
					menuItemToolsEraser.Checked=true;
					break;
				default:
					menuItemToolsSelect.Checked=true;
					break;
			}
			Point p = new Point( x, y );
			contextMenuTools.Show( pictureBox1, p );
		}

		/// <summary>
		/// Clears all eight tool entries so only the one set afterwards stays checked.
		/// </summary>
		protected void ResetMenuToolsCheckboxes()
		{
			menuItemToolsPan.Checked=false;
			menuItemToolsFreehand.Checked=false;
			menuItemToolsSausage.Checked=false;
			menuItemToolsSpots.Checked=false;
			menuItemToolsCircle.Checked=false;
			menuItemToolsRuler.Checked=false;
			menuItemToolsEraser.Checked=false;
			menuItemToolsSelect.Checked=false;
		}

		private void menuItemToolsCircle_Click(object sender, System.EventArgs e)
		{
			SetDrawingTool(drawingTool.CIRCLE);

		}

		private void menuItemToolsEraser_Click(object sender, System.EventArgs e)
		{
			SetDrawingTool(drawingTool.ERASER);
		}

		private void menuItemToolsFreehand_Click(object sender, System.EventArgs e)
		{
			SetDrawingTool(drawingTool.FREEHAND);
		}

		private void menuItemToolsPan_Click(object sender, System.EventArgs e)
		{
			SetDrawingTool(drawingTool.PANTOOL);
		}

		private void menuItemToolsSelect_Click(object sender, System.EventArgs e)
		{
			SetDrawingTool(drawingTool.SELECTIONTOOL);
		}

		private void menuItemToolsSausage_Click(object sender, System.EventArgs e)
		{
			SetDrawingTool(drawingTool.CUTARROW);
		}

		private void menuItemToolsSpots_Click(object sender, System.EventArgs e)
		{
			SetDrawingTool(drawingTool.LASERSPOT);
		}

		private void menuItemToolsRuler_Click(object sender, System.EventArgs e)
		{
			SetDrawingTool(drawingTool.RULER);
		}

		protected void DisplayContextMenuSpots(int x, int y)
		{
			System.Drawing.Point p = new System.Drawing.Point(x, y);
			contextMenuSpots.Show(pictureBox1, p);
		}

		private void menuItemSpotsDelObj_Click(object sender, System.EventArgs e)
		{
			dig.FindDrawingItemNearLastPoint( contextOperation.DELETE_ITEM, lastPoint, _drawTool );
			this.UpdateStaticOverlay();
		}

		private void menuItemSpotsDel_Click(object sender, System.EventArgs e)
		{
			dig.FindDrawingItemNearLastPoint( contextOperation.DELETE_SPOT_FROM_OBJECT, lastPoint, _drawTool );
			this.UpdateStaticOverlay();
		}

		private void menuItemSpotsDelAll_Click(object sender, System.EventArgs e)
		{
			dig.FindDrawingItemNearLastPoint( contextOperation.DELETE_ALL_SPOT_FROM_OBJECT, lastPoint, _drawTool );
			this.UpdateStaticOverlay();
		}

		private void menuItemSpotsLcmOnly_Click(object sender, System.EventArgs e)
		{
			dig.FindDrawingItemNearLastPoint( contextOperation.CHANGE_LASER_ON, lastPoint, _drawTool );
			this.UpdateStaticOverlay();
		}

		private void menuItemSpotsToA_Click(object sender, System.EventArgs e)
		{
			MoveObjectToCaptureGroup(0);
		}

		private void menuItemSpotsToB_Click(object sender, System.EventArgs e)
		{
			MoveObjectToCaptureGroup(1);
		}

		private void menuItemSpotsToC_Click(object sender, System.EventArgs e)
		{
			MoveObjectToCaptureGroup(2);
		}

		private void menuItemSpotsToD_Click(object sender, System.EventArgs e)
		{
			MoveObjectToCaptureGroup(3);
		}
		#endregion

		/// <summary>
		/// Writes into the second status bar field and leaves the others as they are.
		/// </summary>
		protected void UpdateStatus(string txt)
		{
			if (api != null)
				api.UpdateStatusBar(null, txt, null, null);
		}

		/// <summary>
		/// Takes the selected outlines of each group, passing the reciprocal of imageScale and the
		/// negated origin, the inverse of the pixel-to-stage mapping in MouseDown.
		/// </summary>
		private void FillSelectedMoveArrayLists()
		{
			string msg = null;
			// Fill the appropriate ArrayList with selected item points
			api.captureGroup.GetSelectedDrawingItemPoints(0
				, 100.0f,50.0f
				, ref pointsA, ref msg, 1.0f/imageScale
				, -imageX, -imageY, false);
			api.captureGroup.GetSelectedDrawingItemPoints(1
				, 100.0f,50.0f
				, ref pointsB, ref msg, 1.0f/imageScale
				, -imageX, -imageY, false);
			api.captureGroup.GetSelectedDrawingItemPoints(2
				, 100.0f,50.0f
				, ref pointsC, ref msg, 1.0f/imageScale
				, -imageX, -imageY, false);
			api.captureGroup.GetSelectedDrawingItemPoints(3
				, 100.0f,50.0f
				, ref pointsD, ref msg, 1.0f/imageScale
				, -imageX, -imageY, false);
		}

		/// <summary>
		/// The first call only starts the timer, so drawing begins 0.2 s into a drag; each draw
		/// restarts it. The started flag stays set, so a later drag can draw at its first move.
		/// </summary>
		private void DrawMoveObjects (int xo, int yo)
		{
			if (!moveTimerStarted)
			{
				moveTimerStarted = true;
				moveTimer.Start();
			}
			double elapsed = moveTimer.GetElapsedTime();
			// skip this paint event if less than .2 sec has elapsed
			if (elapsed < .2) return;
			moveTimer.Start();

			// erase any existing square
			pictureBox1.Invalidate();
			pictureBox1.Update();

			Graphics g2 = pictureBox1.CreateGraphics(); // Graphics for window
			// A list needs at least two points to draw a segment.
			if (pointsA.Count > 1)
				DrawCuttingPoints(g2, pointsA, xo, yo, Color.White, drawingItemStatus.SELECTED );
			if (pointsB.Count > 1)
				DrawCuttingPoints(g2, pointsB, xo, yo, Color.White, drawingItemStatus.SELECTED );
			if (pointsC.Count > 1)
				DrawCuttingPoints(g2, pointsC, xo, yo, Color.White, drawingItemStatus.SELECTED );
			if (pointsD.Count > 1)
				DrawCuttingPoints(g2, pointsD, xo, yo, Color.White, drawingItemStatus.SELECTED );
			g2.Dispose();
		}
		/// <summary>
		/// Draws segment j-1 to j only when point j has its laser on, so laser-off points leave
		/// gaps. Selected items get a 3-pixel line, others 1 pixel, and highlighted items the
		/// highlight colour.
		/// </summary>
		private void DrawCuttingPoints(Graphics g, ArrayList points, int xo, int yo, Color c,
			drawingItemStatus status)
		{
			float lw = (status == drawingItemStatus.SELECTED) ? 3 : 1;
			Pen p = new Pen(c, lw);

			//	Draw dotlines for highlighted items
			if (status == drawingItemStatus.HIGHLIGHTED)
				p.Color = api.captureGroup.HighlightColor;
			
			if (points.Count < 2)
				return;

			for (int j = 1; j < points.Count; j++)
			{
				MicronPoint lastmpoint = (MicronPoint)points[j-1];
				MicronPoint mpoint = (MicronPoint)points[j];
				if (mpoint.LaserOn)
					g.DrawLine(p, lastmpoint.X + xo
						, lastmpoint.Y+yo, mpoint.X+xo, mpoint.Y+yo);
			}
			p.Dispose();
		}

		// Only allowable tools are here
		// This also sets the possible control click deoending on the Drawing Tool
		private bool SetDrawingTool(drawingTool tool)
		{
			// The tool is set here and reported to the parent form through the api; a tool not
			// listed keeps its value here but is reported as the pan tool. Always returns true.
			_drawTool = tool;
			userControlClicks uccToSend;
			switch  (tool)
			{
				case drawingTool.CIRCLE:
					uccToSend = userControlClicks.CIRCLETOOL;
					break;
				case drawingTool.ERASER:
					uccToSend = userControlClicks.ERASETOOL;
					break;
				case drawingTool.FREEHAND:
					uccToSend = userControlClicks.FREEHANDTOOL;
					break;
				case drawingTool.PANTOOL:
					uccToSend = userControlClicks.PANTOOL;
					break;
				case drawingTool.SELECTIONTOOL:
					uccToSend = userControlClicks.SELECTIONTOOL;
					break;
				case drawingTool.CUTARROW:
					uccToSend = userControlClicks.CAPTURELINETOOL;
					break;
				case drawingTool.LASERSPOT:
					uccToSend = userControlClicks.CAPTURESPOTTOOL;
					break;
				case drawingTool.RULER:
					uccToSend = userControlClicks.RULERTOOL;
					break;
				default:
					uccToSend = userControlClicks.PANTOOL;
					break;
			}
			api.NotifyParentForm(uccToSend, userControlTypes.PICTURECONTROL, null);
			return true;
		}

		/// <summary>
		/// Restores a w by w square of the unannotated image centered on (x, y). A square reaching
		/// past the image edge is cut to the image, as Clone refuses (or corrupts) an area outside it.
		/// </summary>
		private void EraseSquare(Graphics g, int x, int y, int w)
		{
			System.Drawing.Imaging.PixelFormat PixelFormat = System.Drawing.Imaging.PixelFormat.DontCare;
			// The square starts half the width left and above; for w = 7 that is 3 pixels,
			// matching the eraser preview. At (3,5) with w = 10 the square is (-2,0,10,10), cut to
			// (0,0,8,10).
			int xo = x-(int)(.5*w);
			int yo = y-(int)(.5*w);
			Rectangle rect = new Rectangle(xo, yo, w, w);   // This defines the region you want to take
			rect.Intersect(new Rectangle(0, 0, imageOriginal.Width, imageOriginal.Height));
			if (rect.Width <= 0 || rect.Height <= 0) return;
			Image imageSquare = ((Bitmap)imageOriginal).Clone(rect, PixelFormat);  // This will take a square out of the bitmap
			g.DrawImage(imageSquare, rect.X, rect.Y, rect.Width, rect.Height);
			imageSquare.Dispose();
		}
	}
}
