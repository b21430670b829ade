/*
 * Shows one scan tile in a picture box, reads position, scale and naming tags from the image file,
 * and outlines the tile's detected regions on top of it. The regions come from XAST's shared list;
 * only the index span from FirstRegionOfTile to LastRegionOfTile belongs to this tile, and hit
 * tests, drawing and the checked array all count offsets from the start of that span. The file's
 * bitmap is kept unchanged in originalImage, and the picture box shows a copy that overlays are
 * drawn on, so clearing means making a new copy. Opening, clearing and drawing can be called from
 * another thread and are re-run on the form's thread through Invoke.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using P3API;
using XTAutoScanManagedLib;

namespace XTAutoScan
{
	public class XTAutoScanTiledForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox pictureBox1;
		
		/// <summary>
		/// Source of the region list, the tile's region span and the current checked states; it is
		/// used by hit testing, mouse toggling and drawing.
		/// </summary>
		private XTAutoScanTiledSetting XAST;
		/// <summary>
		/// Unmarked bitmap loaded from the file; the displayed image is always built as a new
		/// Bitmap from it, so overlays never reach it.
		/// </summary>
		private System.Drawing.Image originalImage;
		/// <summary>
		/// Checked states already drawn, one per region of the tile by offset; DrawRegions compares
		/// new states with it to redraw only regions that changed.
		/// </summary>
		public bool[] RegionChecked;

		private void InitializeComponent()
		{
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.Location = new System.Drawing.Point(2, 2);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(1024, 768);
			this.pictureBox1.TabIndex = 7;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseDown);
			// 
			// XTAutoScanTiledForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(1028, 772);
			this.Controls.Add(this.pictureBox1);
			this.Name = "XTAutoScanTiledForm";
			this.Text = "Tiled AutoScanXT Form";
			this.ResumeLayout(false);

		}
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		protected P3API.P3api api = null;
		string ImageFilename = "";
		string ImageName = "";
		string ImageNotes = "";
		string ImageObj = "";
		float ImageX = 0;
		float ImageY = 0;
		int ImageW = 0; // image width in pixels
		int ImageH = 0;	// image height in pixels
		bool XTValidImage = false;
		bool ASImageLoaded = false;

		AutoScanSetPage _CurrentSettingPage = AutoScanSetPage.Scan;
		float ImageScale = 1.0f;
		float _AreaScale = 1.0f;
		/// <summary>
		/// When true, the next DrawRegions pass redraws every region in the tile whatever its
		/// state; that pass then sets it back to false.
		/// </summary>
		bool RedrawAll = false;

        // delegate to draw on picture box from looping thread
        private delegate void ClearOverlaysCallback();
		/// <summary>
		/// Both callback signatures match the methods they wrap, so a method can hand itself to
		/// Invoke and return its own result.
		/// </summary>
		private delegate bool DrawRegionsCallback(bool[] regChecked, bool clearOverlay);
		private delegate bool OpenFileCallback(string imageFilename);
        //-----------------------------------------------------------------------------
		public XTAutoScanTiledForm(XTAutoScanTiledSetting xast, P3api apiP)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			api = apiP;
			XAST = xast;
		}
		//-----------------------------------------------------------------------------
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) 
					components.Dispose();
				// The form owns both bitmaps, and releases them with its components.
				if (pictureBox1.Image != null)
					pictureBox1.Image.Dispose();
				if (originalImage != null)
					originalImage.Dispose();
				}
			base.Dispose(disposing);
			}
		//-----------------------------------------------------------------------------
		public AutoScanSetPage CurrentSettingPage {
			get { return _CurrentSettingPage; }
			set {
				_CurrentSettingPage = value;
				// Called after the field is stored, so the handler switches on the new page.
				AutoScanSetPageChanged();
				}
			}
		//-----------------------------------------------------------------------------
		public float AreaScale {
			get { return _AreaScale; }
			}
		//-----------------------------------------------------------------------------
		private int RegionHitTest(XTPoint xtp) {
			// The result is an offset within the tile, not an index into the full list. For
			// example, with first 10 and last 14, a hit on list item 12 returns 2. The first
			// region in index order that reports a hit wins, and -1 means no span, a span past the
			// list's end, or no hit.
			int offset = -1;
            int index = 0;
			int first = XAST.FirstRegionOfTile;
			int last  = XAST.LastRegionOfTile;
            if ((first == -1) || (last == -1))
                return -1;
			ArrayList alr = XAST.ALLRegionsFound; // array of all regions
			if ((first >= alr.Count) || (last >= alr.Count))
				return -1;
			for (int iRegion = first; iRegion <= last; iRegion++) {
				ManagedRegion reg = (ManagedRegion)alr[iRegion];
				if (reg.HitTest(xtp, true)) {
					offset = index;
					break;
				}
                index++;
			}	// for (int iRegion; ...
			return offset;
		}
		private void pictureBox1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
		if (originalImage == null)
			return;
		if (e.Button == MouseButtons.Left) {
			// The click point is taken in picture-box pixels; the hit test compares it directly
			// against region coordinates, and the picture box is sized to the image.
			if ((XAST.FirstRegionOfTile >= 0) && (XAST.LastRegionOfTile >= 0)) {
				XTPoint xtp = new XTPoint(e.X, e.Y);
				int offset = RegionHitTest(xtp);
				if (offset >= 0) {
					// The hit offset is passed unchanged, matching the offsets DrawRegions uses
					// for regChecked.
					XAST.ToggleRegionChecked(offset);
					}
				}
			if (XAST.DialogClosed)
				return;
		} else if (e.Button == MouseButtons.Right) {
			switch(CurrentSettingPage) {
				case AutoScanSetPage.Scan:
					break;
				case AutoScanSetPage.Tile:
					break;
				case AutoScanSetPage.Mask:
					break;
				case AutoScanSetPage.EdgeFind:
					break;
				case AutoScanSetPage.ThreeClass:
					break;
				}
			if (XAST.DialogClosed) {
                }
			}
		}
		//-----------------------------------------------------------------------------
		private void AutoScanSetPageChanged() {
		// current setting page changed
		switch(_CurrentSettingPage) {
			case AutoScanSetPage.Scan:
				break;
			case AutoScanSetPage.Tile:
				break;
			case AutoScanSetPage.Mask:
				break;
			case AutoScanSetPage.EdgeFind:
				break;
			case AutoScanSetPage.ThreeClass:
				break;
			}
		}
		//-----------------------------------------------------------------------------
		// Retrieve the key information from an XT image info.
		//
		void GetImageInfo(Image image) {
			string logmsg;
			XTValidImage = false;
			if (image == null)
				return;
			ImageH = image.Height;
			ImageW = image.Width;

			// GDI+ property items of type 2 hold ASCII text; the last byte is the string
			// terminator, which Substring removes.
			System.Text.ASCIIEncoding aEncoding = new System.Text.ASCIIEncoding();
			string s;
			int tagsFound = 0;
			System.Drawing.Imaging.PropertyItem[] pi   = image.PropertyItems;
			foreach (System.Drawing.Imaging.PropertyItem p in pi) {
				if (p.Type == 2) {	// ascii string
					s = aEncoding.GetString(p.Value);
					// truncate extra end-of-string data
					s = s.Substring(0, s.Length - 1);
					switch(p.Id) {
						case (int) PropertyTagId.ObjectiveScale:
							ImageScale = Convert.ToSingle(s);
							// Area scale is the square of the linear scale, so a scale of 0.5
							// gives 0.25 per square pixel.
							_AreaScale = ImageScale * ImageScale;
							// Each tag sets its own bit: scale 1, X 2, Y 4, name 8, notes 0x10 and
							// objective name 0x20.
							tagsFound |= 1;
							break;
						case (int) PropertyTagId.ObjectiveX:
							ImageX = Convert.ToSingle(s);
							tagsFound |= 2;
							break;
						case (int) PropertyTagId.ObjectiveY:
							ImageY = Convert.ToSingle(s);
							tagsFound |= 4;
							break;
						case (int) PropertyTagId.ImageName:
							ImageName = s;
							tagsFound |= 8;
							break;
						case (int) PropertyTagId.ImageNotes:
							ImageNotes = s;
							tagsFound |= 0x10;
							break;
						case (int) PropertyTagId.ObjectiveName:
							ImageObj = s;
							tagsFound |= 0x20;
							break;
						default:
							break;
						}
					}
				}
			// All six bits together make 0x3f, so the image is valid only when every tag was
			// found. If only Y is missing, the total is 0x3b, and the warning is shown.
			XTValidImage = (tagsFound == 0x3f);
			if (!XTValidImage) {
				logmsg  = "This is not a valid Drasazo XT image. You will not be able to harvest ";
				logmsg += "the regions found by auto-scan or copy them to the active capture group.";
				MessageBox.Show(this, logmsg, "Open AutoScanXT Image", MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
				}
			}
		//-----------------------------------------------------------------------------
		public bool OpenImageFile(string imageFilename) {
		// When called off the UI thread, the method re-runs itself on the form's thread and
		// returns that call's result.
		if (pictureBox1.InvokeRequired) {
			OpenFileCallback d = new OpenFileCallback(OpenImageFile);
			return (bool)this.Invoke(d, new object[] { imageFilename });
			}
		bool rtn = true;
		if (!System.IO.File.Exists(imageFilename)) {
			string logmsg = string.Format("XTAutoScanTiledForm: Image file [{0}] missing or not analyzed.", imageFilename);
			api.UpdateStatusBarLog(logmsg, null, null, null);
			// When the file is missing, the old image is replaced by a blank bitmap of the same
			// size, so the previous tile is no longer shown. As for a loaded file, a copy is shown.
			if (originalImage != null) {
				int width = originalImage.Width;
				int height = originalImage.Height;
				originalImage.Dispose();
				originalImage = new Bitmap(width, height);
				}
			if (pictureBox1.Image != null)
				pictureBox1.Image.Dispose();
			pictureBox1.Image = (originalImage != null) ? new Bitmap(originalImage) : null;
			pictureBox1.Invalidate();
			return false;
			}
		try {
			// Both bitmaps are released before reloading so that the previous tile's images are
			// not leaked. A file that cannot be read then leaves no image shown.
			if (originalImage != null)
				originalImage.Dispose();
			if (pictureBox1.Image != null)
				pictureBox1.Image.Dispose();
			// The picture box takes the bitmap's size, so region coordinates line up with image
			// pixels.
			originalImage = new Bitmap(imageFilename);
			ASImageLoaded = true;
			pictureBox1.Height = originalImage.Height;
			pictureBox1.Width = originalImage.Width;
			pictureBox1.Image = new Bitmap(originalImage);
			}
		catch (Exception ex) {
			string msg = string.Format("XTAutoScanTiledForm: Error loading image file.\r\n{0}", ex.Message);
			api.WriteToLog(msg);
			// Both bitmaps were already disposed above, so the fields are cleared rather than left
			// pointing at released images.
			originalImage = null;
			pictureBox1.Image = null;
			return false;
			}
        // The name, tag values and title change only after a successful load; on failure they keep
        // the previous file's data.
        ImageFilename = imageFilename;
        GetImageInfo(originalImage);
		base.Text = string.Format("Tiled AutoScanXT Form [{0}]", imageFilename);
		return rtn;
		}
		//-----------------------------------------------------------------------------
		public AutoScanImageInfo GetOpenedImageInfo() {
		// Returns null until some file has loaded. ASImageLoaded is set only on success and is not
		// cleared here, so later calls return the last values read.
		if (!ASImageLoaded)
			return null;
		AutoScanImageInfo asii = new AutoScanImageInfo();
        asii.ImageName = ImageName;
        asii.ImageNotes = ImageNotes;
        asii.ImageObj = ImageObj;
        asii.ImageScale = ImageScale;
        asii.AreaScale = _AreaScale;
        asii.ImageH = ImageH;
        asii.ImageW = ImageW;
        asii.ImageX = ImageX;
        asii.ImageY = ImageY;
        asii.XTValidImage = XTValidImage;
        asii.ASImageLoaded = ASImageLoaded;
		return asii;
		}
		//-----------------------------------------------------------------------------
		public void ClearAllOverlays() {
			// Same thread hand-off as OpenImageFile.
			if(pictureBox1.InvokeRequired) {
				ClearOverlaysCallback d = new ClearOverlaysCallback(ClearAllOverlays);
				this.Invoke(d, null);
				return;
				}
			try {
				if (pictureBox1.Image != null) 
					pictureBox1.Image.Dispose();
				// Replacing the displayed image with a new copy of the original removes every
				// outline drawn so far.
				if (originalImage != null)
					pictureBox1.Image = new Bitmap(originalImage);
				}
			catch (System.Exception exc) {
				api.WriteToLog("Error: AutoScanForm ClearAllOverlays, " + exc.Message);
				}
			}
		//-----------------------------------------------------------------------------
		public System.Drawing.Image GetTileImage() {
			// Returns the displayed bitmap itself, including any outlines drawn on it.
			return pictureBox1.Image;
			}
		//-----------------------------------------------------------------------------
		public void DrawAutoScanROIs() {
			// Forces every region in the tile to be drawn in its current state, without clearing
			// the image first.
			RedrawAll = true;
			RegionsSelectedChanged(false);
			}
		//-----------------------------------------------------------------------------
		// Region selection has been changed in one of the displayed regions.
		//
		public void RegionsSelectedChanged(bool clearOverlay) {
		bool[] regchk;
		if (XAST != null) {
			if (XAST.GetRegionsChecked(out regchk)) {
				// If the first attempt reports failure, the drawing is tried once more with the
				// same arguments.
				if (!DrawRegions(regchk, clearOverlay))
					DrawRegions(regchk, clearOverlay);
				}
			}
		}
		//-----------------------------------------------------------------------------
		// New adaptive version using regionsChecked
		private bool DrawRegions(bool[] regChecked, bool clearOverlay) {
		System.Drawing.Color darkerLineColor = new Color();
		System.Drawing.Color activeLineColor = new Color();
		if (pictureBox1.InvokeRequired) {
			DrawRegionsCallback d = new DrawRegionsCallback(DrawRegions);
			return (bool)this.Invoke(d, new object[] { regChecked, clearOverlay});
			}
		try {
			if (clearOverlay)
				ClearAllOverlays();
			// Array of all regions and tiles found on last frame processed.
			// the subset for this tile is defined by first to last indexes
			int firstRegInTile = XAST.FirstRegionOfTile;
			int lastRegInTile = XAST.LastRegionOfTile;
			// Returns false when the tile has no region span and true when the list is empty, so
			// callers can tell "nothing to draw" apart from a failure.
			if ((firstRegInTile == -1) || (lastRegInTile == -1))
				return false;
			RegionChecked = XAST.RegionChecked; // keep a copy in case selections change
			ArrayList alr = XAST.ALLRegionsFound;
			if (alr.Count <= 0)
				return true;
			if ((firstRegInTile >= alr.Count) || (lastRegInTile >= alr.Count))
				return false;
			int cgID = api.captureGroup.ActiveCaptureGroupIndex;
			api.captureGroup.GetLineColors(cgID, ref activeLineColor, ref darkerLineColor);
			// Drawing goes onto the displayed copy, never onto originalImage.
			Graphics g = System.Drawing.Graphics.FromImage(pictureBox1.Image);
			Pen shdPen = new Pen(Color.LightGreen, 3);
			Pen lapPen = new Pen(activeLineColor, 3);
			Pen spotPen = new Pen(darkerLineColor);
			// The loop stops once the offset reaches the length of regChecked, so a shorter array
			// limits how many regions of the span are visited.
			int nSelections = regChecked.Length;
			Pen p;
			int offset = 0;
			for (int iRegion = firstRegInTile; iRegion <= lastRegInTile; iRegion++) {	// draw all regions
				if (offset >= nSelections)
					break;
				// Regions whose state has not changed keep the outline already on the image.
				if (RedrawAll || (RegionChecked[offset] != regChecked[offset])) {
					RegionChecked[offset] = regChecked[offset];
					// Checked regions use the active capture group's line colour, and unchecked
					// ones use light green, both 3 pixels wide.
					if (RegionChecked[offset])
						p = lapPen;
					else
						p = shdPen;
					ManagedRegion reg = (ManagedRegion)alr[iRegion];
					if (reg.points != null) {
						// Points are joined in order, so n points give n-1 segments; the outline
						// closes only if the last point equals the first.
						int countP = reg.points.Count - 1;
						for (int i = 0; i < countP; i++) {
							XTPoint xtP = (XTPoint)reg.points[i];
							XTPoint xtP1 = (XTPoint)reg.points[i + 1];
							g.DrawLine(p, xtP.x, xtP.y, xtP1.x, xtP1.y);
							}	// draw lines
						}	// if regions
					if (reg.spots != null) {
						// Each spot is a circle of twice the radius centred on its point. For
						// example, radius 2.5 at (10,10) gives the box corner (7,7) and size 5,
						// after truncation to int.
						int spotDiam = (int)(reg.SpotRadius * 2);
						for (int i = 0; i < reg.spots.Count; i++) {
							XTPoint xtP = (XTPoint)reg.spots[i];
							g.DrawEllipse(spotPen, 
								(int)(xtP.x - reg.SpotRadius), (int)(xtP.y - reg.SpotRadius), 
								spotDiam, spotDiam);
							}	// for (int i; draw spots
						}	// if spots
					}	// if (RegionChecked[offset] 
				offset++;
				}	// for (int iRegion; draw all regions
			RedrawAll = false;
			g.Dispose();
			shdPen.Dispose();
			lapPen.Dispose();
			spotPen.Dispose();
			// Invalidate makes the picture box repaint the changed bitmap.
			pictureBox1.Invalidate();
			}
		catch (Exception e) {
			// Errors go to the status bar log, and false is returned so that
			// RegionsSelectedChanged tries once more.
			api.UpdateStatusBarLog("DrawRegions Error: " + e.Message, null, null, null);
			return false;
			}
		return true;
		}
		}	// class XTAutoScanTiledForm
		//=================================================================================
	public class AutoScanImageInfo {
		public string ImageName = "";
		public string ImageNotes = "";
		public string ImageObj = "";
		public float ImageScale = 1;
		public float AreaScale = 1;
		public int ImageH = 0;	// image height in pixels
		public int ImageW = 0; // image width in pixels
		public float ImageX = 0;
		public float ImageY = 0;
		public bool XTValidImage = false;
		public bool ASImageLoaded = false;
		}
}
