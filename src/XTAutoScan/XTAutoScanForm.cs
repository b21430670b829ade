/*
 * Shows one image file and lets the user mark training input on it (pixel clicks, polygons or
 * picked regions), choosing which by the page selected in the companion settings window. It then
 * runs learning or classification through the managed auto-scan object on background threads and
 * turns the regions found into drawing items in the auto-scan capture group, where they can be cut
 * and captured or copied into the active group. originalImage is never drawn on: ClearAllOverlays
 * rebuilds the picture box image from it, and each page then paints only its own marks. Each
 * worker thread rebuilds the drawing items and the region list, then reports 1 or -1 through the
 * stored callback.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;
using System.Text;
using System.Drawing.Imaging;
using CaptureGroupManager;
using CommonTypesParms;
using P3API;

namespace XTAutoScan
{
    /// <summary>
    /// Summary description for AutoScanForm.
    /// </summary>
    public class XTAutoScanForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Index of the capture group kept for auto-scan items, read from the api in the
        /// constructor. Every item in that group is deleted when the form opens, when it is
        /// disposed, and at the start of each CreateDrawingItemsList.
        /// </summary>
        private int AutoScanGroupIndex = 0;
        protected P3api api = null;
        /// <summary>
        /// Copied from the settings window's LCM-only box when a learn or scan run starts. Together
        /// with api.LcmOnly it makes harvesting skip cutting, and it makes cut regions get laser
        /// spots instead of tacking spots.
        /// </summary>
        private bool XASLcmOnly = false;

        private System.Windows.Forms.PictureBox pictureBox1;
        private string ImageFilename = "";
        private string ImageName = "";
        private string ImageNotes = "";
        private string ImageObj = "";
        /// <summary>
        /// Microns per image pixel, as used by PixelPointToMicrons. With the defaults of 1 and 0
        /// for scale and offsets, a pixel coordinate maps to the same number in microns.
        /// </summary>
        private float ImageScale = 1.0F;
        private float ImageX = 0.0F;
        private float ImageY = 0.0F;
        private int ImageW = 0;
        private int ImageH = 0;
        /// <summary>
        /// Set only by GetImageInfo. It is true only when every required tag was read, and it gates
        /// harvesting and copying to the active group.
        /// </summary>
        private bool XTValidImage = false;
        /// <summary>
        /// Owns the region list that MgdObjRegions refers to, and runs every learning and
        /// classification step.
        /// </summary>
        private XTAutoScanManagedLib.ManagedAutoScan oManaged = null;
        private XTAutoScanSetting XAS;
        /// <summary>
        /// The bitmap loaded from the file, left without overlays so that ClearAllOverlays can copy
        /// it afresh.
        /// </summary>
        private System.Drawing.Image originalImage = null;

        //Add Pixel Points
        private XTAutoScanManagedLib.XTPoint SILastPoint = new XTAutoScanManagedLib.XTPoint(-1, -1);
        /// <summary>
        /// Set together with selIndex by a right click, so the context menu handlers know which
        /// list and which position to remove. selIndex stays -1 until the first hit.
        /// </summary>
        private PixelType selType = PixelType.BCK;
        private int selIndex = -1;
        private bool StartedNewItem = false; //Finish polygon when we start a new one
        /// <summary>
        /// Both limits are copied from the pixel settings before each pixel run. MaxRegionCount
        /// caps the entries that GetRegionInfo fills, and 0 means no cap.
        /// </summary>
        private int MaxRegionSize = 0;
        private int MaxRegionCount = 0;
        /// <summary>
        /// Makes the next DrawRegions draw every region, not only those whose check state changed.
        /// It is cleared after a draw that reaches the end of the loop.
        /// </summary>
        private bool RedrawAll = false;

        AutoScanSetPage _CurrentSettingPage = AutoScanSetPage.Scan;
        /// <summary>
        /// Decides which list the next left click in pixel training adds to: ROI goes to PointsROI,
        /// and any other type goes to PointsBKG.
        /// </summary>
        PixelType _ClickPixelType = PixelType.ROI;
        PixelType _ClickPolygonType = PixelType.ROI;
        PixelType _ClickObjectType = PixelType.ROI;
        /// <summary>
        /// The square of ImageScale, so it converts pixel areas into square microns. For example, a
        /// scale of 0.5 gives 0.25.
        /// </summary>
        float _AreaScale = 1.0F;

        /// <summary>
        /// Pixel positions of training clicks. Their order is the index used by the right-click hit
        /// test and by removal.
        /// </summary>
        ArrayList PointsROI = new ArrayList();
        ArrayList PointsBKG = new ArrayList();
        /// <summary>
        /// Radius of the shaded circle drawn around each training click. It is also the hit radius
        /// for right-click removal, and DrawPixelClicks refreshes it from the area-of-influence
        /// setting.
        /// </summary>
        int RadiusOfInfluence = 3; //Radius in pixels
        int RadiusDraw = 10; //Radius in pixels to draw point

        ArrayList PolygonsROI = new ArrayList(); //Arraylist holding a ManagedRegion
        ArrayList PolygonsBCK = new ArrayList(); //Arraylist holding a ManagedRegion
        /// <summary>
        /// Refers to oManaged.regions and is reassigned after each processing run. Its indexes
        /// match RegionChecked and the rows of the settings window's region list.
        /// </summary>
        ArrayList MgdObjRegions;
        /// <summary>
        /// The polygon being drawn in sub-image training. It is non-null only while StartedNewItem
        /// is true.
        /// </summary>
        XTAutoScanManagedLib.ManagedRegion NewPolygon = null;
        /// <summary>
        /// Regions picked from MgdObjRegions during object training. Membership is mirrored in each
        /// region's iBckRoi: 0 means none, 1 means background and 2 means ROI.
        /// </summary>
        ArrayList ObjectsROI = new ArrayList();
        ArrayList ObjectsBCK = new ArrayList();
        /// <summary>
        /// Check state last drawn for each region index. GetRegionInfo replaces it with an all-true
        /// array after each run, and DrawRegions compares against it to redraw only changed
        /// regions.
        /// </summary>
        public bool[] RegionChecked = null;

        //Threading
        CommonTypesParms.actionDelegate thrXasCallback = null;
        Thread processThread = null;
        /// <summary>
        /// Parameters handed to the harvest and scan workers through fields, because a ThreadStart
        /// delegate takes no arguments.
        /// </summary>
        int[] thrSelectedItems = null;
        bool thrDoSubImageClass = false;
        bool thrDoObjectClass = false;
        bool thrCutItems = false;
        bool thrCaptureItems = false;

        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.ContextMenu contextMenuPixel;
        private System.Windows.Forms.MenuItem menuItemPixelRemovePoint;
        private System.Windows.Forms.ContextMenu contextMenuSubImage;
        private System.Windows.Forms.MenuItem menuItemSubImgRemovePoly;
        private System.Windows.Forms.ContextMenu contextMenuObject;
        private System.Windows.Forms.MenuItem menuItemObjRemoveObject;

        /// <summary>
        /// Setting the page rebuilds the overlay for that page through AutoScanSetPageChanged.
        /// </summary>
        public AutoScanSetPage CurrentSettingPage
        {
            get { return _CurrentSettingPage; }
            set
            {
                _CurrentSettingPage = value;
                AutoScanSetPageChanged();
            }


        }
        public PixelType ClickPixelType
        {
            get { return _ClickPixelType; }
            set
            {
                _ClickPixelType = value;
            }


        }
        /// <summary>
        /// Decides whether a finished polygon goes to PolygonsBCK or to PolygonsROI.
        /// </summary>
        public PixelType ClickPolygonType
        {
            get { return _ClickPolygonType; }
            set
            {
                _ClickPolygonType = value;
            }
        }



        /// <summary>
        /// Decides whether a picked region is marked 1 and put in ObjectsBCK, or marked 2 and put
        /// in ObjectsROI.
        /// </summary>
        public PixelType ClickObjectType
        {
            get { return _ClickObjectType; }
            set
            {
                _ClickObjectType = value;
            }


        }

        public float AreaScale
        {
            get { return _AreaScale; }
            set
            {
                _AreaScale = value;
            }
        }



        /// <summary>
        /// Marks the api as having auto-scan open, subscribes to overlay updates, and empties the
        /// auto-scan group before loading the image. The settings window is created only after the
        /// image is loaded, so an invalid-image warning appears before it.
        /// </summary>
        public XTAutoScanForm(P3api apiP, string imageFilename)
        {
            InitializeComponent();

            api = apiP;
            api.AutoScanOpened = true;
            api.UpdateAutoScanOverlay += new CommonTypesParms.UpdateOverlayEventHandler(api_UpdateAutoScanOverlay);
            AutoScanGroupIndex = api.captureGroup.AutoScanCaptureGroupIndex;
            api.captureGroup.DeleteAllItemsInGroup(AutoScanGroupIndex);
            
            oManaged = new XTAutoScanManagedLib.ManagedAutoScan();
            // Kept as a shortcut to the managed list; later runs reassign it from
            // oManaged.regions.
            MgdObjRegions = oManaged.regions;
            OpenImageFile(imageFilename);

            XAS = new XTAutoScanSetting(this, api); // create a new seetings sheet
            XAS.Owner = this;
            XAS.Show();    // non-modal
            // Puts the settings window at the form's lower edge, half past its right edge. For
            // example, a form at (100, 50) sized 1044 by 811 and a window sized 300 by 200 give
            // top = 50 + 811 - 200 = 661 and left = 100 + 1044 - 150 = 994.
            int top = this.Location.Y + this.Height - XAS.Height;
            int left = this.Location.X + this.Width - XAS.Width / 2;
            XAS.SetDesktopLocation(left, top);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Undoes what the constructor set up on the api: removes the handler, clears the open
            // flag and empties the auto-scan group. A new delegate instance can remove the handler
            // because delegate equality compares target and method.
            if (disposing)
            {
                if (components != null) components.Dispose();
                if (pictureBox1.Image != null) pictureBox1.Image.Dispose();
                if (originalImage != null) originalImage.Dispose();
                // Closes the settings window owned by this form, so it does not outlive it.
                if (XAS != null) XAS.Close();

                if (api != null)
                {
                    api.UpdateAutoScanOverlay -= new CommonTypesParms.UpdateOverlayEventHandler(api_UpdateAutoScanOverlay);
                    api.AutoScanOpened = false;
                    api.captureGroup.DeleteAllItemsInGroup(AutoScanGroupIndex);
                }    
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        protected override void OnClosing(CancelEventArgs e)
        {
            // Closing is refused while the settings window reports a running process, so the
            // worker keeps its form, images and managed object.
            if (XAS != null)
            {
                if (XAS.ProcessRunning)
                {
                    e.Cancel = true;
                    return;
                }
            }
            base.OnClosing(e);
        }


        /// <summary>
        /// Builds the picture box and the three one-item context menus. Each menu offers a single
        /// removal for one training page.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.contextMenuPixel = new System.Windows.Forms.ContextMenu();
            this.menuItemPixelRemovePoint = new System.Windows.Forms.MenuItem();
            this.contextMenuSubImage = new System.Windows.Forms.ContextMenu();
            this.menuItemSubImgRemovePoly = new System.Windows.Forms.MenuItem();
            this.contextMenuObject = new System.Windows.Forms.ContextMenu();
            this.menuItemObjRemoveObject = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(2, 2);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(512, 384);
            this.pictureBox1.TabIndex = 6;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.MouseDown += new MouseEventHandler(pictureBox1_MouseDown);
            this.pictureBox1.MouseMove += new MouseEventHandler(pictureBox1_MouseMove);
            this.pictureBox1.DoubleClick += new System.EventHandler(this.pictureBox1_DoubleClick);
            // 
            // menuItemPixelRemovePoint
            // 
            this.contextMenuPixel.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { this.menuItemPixelRemovePoint });
            this.menuItemPixelRemovePoint.Index = 0;
            this.menuItemPixelRemovePoint.Text = "Remove Point";
            this.menuItemPixelRemovePoint.Click += new System.EventHandler(this.menuItemPixelRemovePoint_Click);
            // 
            // menuItemSubImgRemovePoly
            // 
            this.contextMenuSubImage.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { this.menuItemSubImgRemovePoly });
            this.menuItemSubImgRemovePoly.Index = 0;
            this.menuItemSubImgRemovePoly.Text = "Remove Polygon";
            this.menuItemSubImgRemovePoly.Click += new System.EventHandler(this.menuItemSubImgRemovePoly_Click);
            // 
            // menuItemObjRemoveObject
            // 
            this.contextMenuObject.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { this.menuItemObjRemoveObject });
            this.menuItemObjRemoveObject.Index = 0;
            this.menuItemObjRemoveObject.Text = "Remove object";
            this.menuItemObjRemoveObject.Click += new System.EventHandler(this.menuItemObjRemoveObject_Click);
            // 
            // XTAutoScanForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(1028, 772);
            this.Controls.Add(this.pictureBox1);
            this.Name = "XTAutoScanForm";
            this.Text = "AutoScanXT Form";
            this.ResumeLayout(false);

        }
        #endregion

        //Methods Specific to AutoScanXT
        private void api_UpdateAutoScanOverlay(object sender, EventArgs e)
        {
            // When the api signals an overlay change, the overlay is rebuilt from the original and
            // all region outlines are drawn again.
            this.ClearAllOverlays();
            this.DrawAutoScanROIs();
        }

        #region Handle Screen Clicks
        /// <summary>
        /// Returns the index of the first region in MgdObjRegions whose HitTest accepts the point,
        /// or -1 when none does. The index lines up with the settings window's region list.
        /// </summary>
        private int RegionHitTest(XTAutoScanManagedLib.XTPoint xtp)
        {
            int i = -1;
            int j = 0;
            foreach (XTAutoScanManagedLib.ManagedRegion r in this.MgdObjRegions)
            {
                if (r.HitTest(xtp, true))
                {
                    i = j;
                    break;
                }
                j++;
            }
            return i;
        }

        private void pictureBox1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Without a loaded image there is nothing to hit-test or draw on.
            if (this.originalImage == null) return;

            if (e.Button == MouseButtons.Left)
            {
                //Check if we clicked on one of the regions
                if (this.CurrentSettingPage == AutoScanSetPage.Scan || this.CurrentSettingPage == AutoScanSetPage.Regions)
                {
                    // On the scan and region pages, a left click on a region flips its check box
                    // in the settings window.
                    if (this.MgdObjRegions.Count > 0)
                    {
                        XTAutoScanManagedLib.XTPoint xtp = new XTAutoScanManagedLib.XTPoint(e.X, e.Y);
                        int index = this.RegionHitTest(xtp);
                        if (index >= 0)
                        {
                            this.XAS.ToggleRegionChecked(index);
                        }
                    }
                } 

                // Once the settings window is closed, training clicks are ignored, but the region
                // toggle above still works.
                if (this.XAS.DialogClosed) return;

                //In Pixel Classification setting page, add a pixel and redraw all the current pixels
                if (this.CurrentSettingPage == AutoScanSetPage.PixelTrain)
                {
                    this.AddClickPixel(e.X, e.Y);
                    return;
                }
                else if (this.CurrentSettingPage == AutoScanSetPage.SubImageTrain)
                {
                    // A second press on the same pixel, as in a double click, adds no vertex, so
                    // the polygon gets no zero-length edge. The double click itself closes the
                    // polygon through pictureBox1_DoubleClick.
                    if (this.SILastPoint.x == e.X && this.SILastPoint.y == e.Y) return;
                    if (!this.StartedNewItem)
                    {
                        // The first click of a polygon only starts it. No line is drawn until a
                        // second vertex exists.
                        this.NewPolygon = new XTAutoScanManagedLib.ManagedRegion();
                        this.StartedNewItem = true;
                    }
                    else
                    {
                        // Later clicks draw the new edge onto the overlay bitmap, where it stays
                        // until ClearAllOverlays.
                        System.Drawing.Pen p = new System.Drawing.Pen(Color.Black); 
                        System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(this.pictureBox1.Image);
                        g.DrawLine(p, this.SILastPoint.x, this.SILastPoint.y, e.X, e.Y);
                        g.Dispose();
                    }
                    this.SILastPoint = new XTAutoScanManagedLib.XTPoint(e.X, e.Y);
                    this.NewPolygon.points.Add(this.SILastPoint);
                    return;
                }
                else if (this.CurrentSettingPage == AutoScanSetPage.ObjectTrain)
                {
                    // Picks the region under the click. Only regions with iBckRoi 0 are taken, so
                    // a region never ends up in both lists or twice in one. Picks are undone
                    // through the object context menu.
                    XTAutoScanManagedLib.XTPoint xtp = new XTAutoScanManagedLib.XTPoint(e.X, e.Y);
                    int index = this.RegionHitTest(xtp);
                    if (index >= 0)
                    {
                        XTAutoScanManagedLib.ManagedRegion mr = (XTAutoScanManagedLib.ManagedRegion)this.MgdObjRegions[index];
                        if (mr.iBckRoi == 0) // belongs to none
                        {
                            mr.iBckRoi = (this.ClickObjectType == PixelType.BCK)? 1:2;
                            if (this.ClickObjectType == PixelType.BCK)
                                this.ObjectsBCK.Add(mr);
                            else
                                this.ObjectsROI.Add(mr);
                            this.DrawSelectedRegion(mr, this.ClickObjectType);
                        }
                    }
                }
            }
            else if (e.Button == MouseButtons.Right)
            {//Right click
                // Right clicks also stop once the settings window is closed.
                if (this.XAS.DialogClosed) return;

                if (this.CurrentSettingPage == AutoScanSetPage.PixelTrain) // PixelLearn remove Points
                {
                    XTAutoScanManagedLib.XTPoint xtp = new XTAutoScanManagedLib.XTPoint(e.X, e.Y);
                    int iClicked;
                    PixelType ptype;
                    // Searches background clicks first, then ROI clicks. The menu appears only on
                    // a hit, and selType and selIndex tell its handler what to remove.
                    if (FindNearestPixelClicks(xtp, out iClicked, out ptype))
                    {
                        selType = ptype;
                        selIndex = iClicked;
                        Point pt = new Point(e.X, e.Y);
                        contextMenuPixel.Show(this, pt);
                    }
                    return;
                }//if (CurrentSettingPage == AutoScanSetPage.PixelTrain)
                else if (this.CurrentSettingPage == AutoScanSetPage.SubImageTrain) 
                {
                    XTAutoScanManagedLib.XTPoint xtp = new XTAutoScanManagedLib.XTPoint(e.X, e.Y);
                    int iClicked;
                    PixelType ptype;
                    // Same pattern for polygons: a hit inside a background or ROI polygon opens
                    // the polygon removal menu.
                    if (FindNearestPolygonClick(xtp, out iClicked, out ptype))
                    {
                        selType = ptype;
                        selIndex = iClicked;
                        Point pt = new Point(e.X, e.Y);
                        contextMenuSubImage.Show(this, pt);
                    }
                    return;
                }
                else if (this.CurrentSettingPage == AutoScanSetPage.ObjectTrain)
                {
                    XTAutoScanManagedLib.XTPoint xtp = new XTAutoScanManagedLib.XTPoint(e.X, e.Y);
                    int iClicked;
                    PixelType ptype;
                    // Same pattern for picked regions, opening the object removal menu.
                    if (FindNearestObjectClick(xtp, out iClicked, out ptype))
                    {
                        selType = ptype;
                        selIndex = iClicked;
                        Point pt = new Point(e.X, e.Y);
                        contextMenuObject.Show(this, pt);
                    }
                    return;
                }
            }//if (e.Button == MouseButtons.Right)
        }

        private void pictureBox1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Draws a rubber-band line from the last vertex to the cursor while a polygon is open.
            if (this.CurrentSettingPage == AutoScanSetPage.SubImageTrain && StartedNewItem)
            {
                if (NewPolygon.points.Count > 0)
                {
                    //Working with Polygon
                    this.pictureBox1.Invalidate();
                    this.pictureBox1.Update();
                    System.Drawing.Graphics g = this.pictureBox1.CreateGraphics();
                    System.Drawing.Pen p = new System.Drawing.Pen(Color.Black); 
                    g.DrawLine(p, this.SILastPoint.x, this.SILastPoint.y, e.X, e.Y);
                    g.Dispose();
                }
            }
        }
        private void pictureBox1_DoubleClick(object sender, System.EventArgs e)
        {
            // A double click in sub-image training closes the open polygon; on other pages it does
            // nothing.
            if (CurrentSettingPage == AutoScanSetPage.SubImageTrain)
            {
                this.AddSubImagePolygon();
            }
        }
        #endregion

        #region Global Properties
        private void AutoScanSetPageChanged()
        {
            // The scan page leaves the overlay as it is. Every other page rebuilds it from the
            // original and draws only its own marks, so marks from other pages disappear.
            if (this._CurrentSettingPage == AutoScanSetPage.Scan)
            {
                return;
            }
            else if (this._CurrentSettingPage == AutoScanSetPage.Regions)
            {
                this.ClearAllOverlays();
                this.DrawAutoScanROIs();
                return;
            }
            else if (this._CurrentSettingPage == AutoScanSetPage.PixelTrain)
            {
                this.ClearAllOverlays();
                this.DrawPixelClicks();
                return;
            }
            else if (this._CurrentSettingPage == AutoScanSetPage.SubImageTrain)
            {
                this.ClearAllOverlays();
                this.DrawSubImagePolygons();
                return;
            }
            else if (this._CurrentSettingPage == AutoScanSetPage.ObjectTrain)
            {
                this.ClearAllOverlays();
                this.DrawObjectRegions();
                return;
            }
        }

        private void ClearAllOverlays()
        {
            // Replaces the picture box image with a fresh copy of the original, which throws away
            // every overlay. Errors are only logged.
            try
            {
                if (pictureBox1.Image != null) pictureBox1.Image.Dispose();
                if (originalImage != null) pictureBox1.Image = new Bitmap(originalImage);
            }
            catch (Exception ex)
            {
                api.WriteToLog("Error: AutoScanForm ClearAllOverlays, " + ex.Message);                
            }
        }

        private XTAutoScanManagedLib.XTPoint MicronsToPixelPoint(System.Drawing.PointF pf)
        {
            // Inverse of PixelPointToMicrons; the int cast truncates toward zero. For example,
            // with a scale of 0.5 and ImageX of 1000, an X of 1010.7 microns gives (10.7 / 0.5) =
            // 21.4, so pixel 21, which maps back to 1010.5.
            XTAutoScanManagedLib.XTPoint pt = new XTAutoScanManagedLib.XTPoint(
                (int)((pf.X - this.ImageX) / ImageScale),
                (int)((pf.Y - this.ImageY) / this.ImageScale));
            return pt;
        }
        private System.Drawing.PointF PixelPointToMicrons(XTAutoScanManagedLib.XTPoint xtp)
        {
           // Pixel to stage microns: pixel times microns-per-pixel, plus the image's position. For
           // example, pixel 20 with a scale of 0.5 and ImageX of 1000 gives 1010.
           return new System.Drawing.PointF(){
               X = xtp.x * this.ImageScale + this.ImageX
               , Y = xtp.y * this.ImageScale + this.ImageY
           };
        }

        /// <summary>
        /// The image is marked valid only if all six ASCII tags are present; each tag sets its own
        /// bit in tagsRead, so tagsRead must reach 0x3F. Scale, position and the other values keep
        /// their defaults for any tag that is missing.
        /// </summary>
        private void GetImageInfo(System.Drawing.Image image)
        {
            // Cleared first, so a null image or missing tags leave the image invalid.
            this.XTValidImage = false;
            if (image == null) return;
            this.ImageH = image.Height;
            this.ImageW = image.Width;

            // get all the properties from the image:
            ASCIIEncoding asciiEncoding = new ASCIIEncoding();
            string sValue;
            PropertyItem[] myPropertyItems = image.PropertyItems;
            int tagsRead = 0;
            foreach (PropertyItem item in myPropertyItems)
            {
                // Property type 2 is an ASCII string whose bytes end in a terminating null, which
                // the next step strips before parsing.
                if (item.Type == 2) // ASCII string
                {
                    sValue = asciiEncoding.GetString(item.Value);
                    sValue = sValue.Substring(0, sValue.Length - 1); //removes null from string

                    if (item.Id == 8896) //XTUVImageScale = 0x22C0
                    {
                        // Convert.ToSingle parses with the current culture's number format.
                        this.ImageScale = Convert.ToSingle(sValue);
                        // Kept in step with the scale, for example 0.5 gives 0.25.
                        this.AreaScale = this.ImageScale * this.ImageScale;
                        tagsRead |= 1;
                    }
                    else if (item.Id == 8894) //XTUVImageXPosition = 0x22BE
                    {
                        this.ImageX = Convert.ToSingle(sValue);
                        tagsRead |= 2;
                    }
                    else if (item.Id == 8895) //XTUVImageYPosition = 0x22BF
                    {
                        this.ImageY = Convert.ToSingle(sValue);
                        tagsRead |= 4;
                    }
                    else if (item.Id == 8889) //XTUVImageName = 0x22B9
                    {
                        this.ImageName = sValue;
                        tagsRead |= 8;
                    }
                    else if (item.Id == 8890) //XTUVImageNotes = 0x22BA
                    {
                        this.ImageNotes = sValue;
                        tagsRead |= 0x10;
                    }
                    else if (item.Id == 8897) //XTUVImageObjective = 0x22C1
                    {
                        this.ImageObj = sValue;
                        tagsRead |= 0x20;
                    }
                }
            }//foreach
            // 0x3F has all six tag bits (1, 2, 4, 8, 0x10 and 0x20) set.
            this.XTValidImage = (tagsRead == 0x003F); //all six are read
            // Shows the warning right after loading when the image is not valid.
            this.CheckValidXTImage();
        }

        private bool CheckValidXTImage()
        {
            // Shows the warning on every call while the image is invalid. Opening, harvesting and
            // copying all call it.
            if (!this.XTValidImage)
            {
                string s = "This is not a valid Drasazo XT image. You will not be able to harvest ";
                s += "the regions found by auto-scan or copy them to the active capture group.";
                MessageBox.Show(this, s, "Open AutoScanXT Image", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        public void OpenImageFile(string imageFilename)
        {
            // new Bitmap(file) keeps the file locked while originalImage exists; the picture box
            // shows a separate copy so overlays can be drawn on it and thrown away. The previous
            // image's bitmaps are released once the new file has loaded.
            Image oldImage = this.originalImage;
            this.originalImage = new Bitmap(imageFilename);
            if (oldImage != null) oldImage.Dispose();
            Image im = new Bitmap(originalImage);
            // Sizing the picture box to the image puts pixel coordinates from mouse events in
            // image pixels.
            this.pictureBox1.Height = im.Height;
            this.pictureBox1.Width = im.Width;
            if (this.pictureBox1.Image != null) this.pictureBox1.Image.Dispose();
            this.pictureBox1.Image = im;
            this.ImageFilename = imageFilename;
            this.GetImageInfo(originalImage);

            string title = string.Format("AutoScanXT Form [{0}]", imageFilename);
            this.Text = title;
            // Only pixel clicks are cleared for a new image; polygons, picked objects and found
            // regions are kept.
            this.PointsBKG.Clear();
            this.PointsROI.Clear();
        } 

        //Combine multiple train file into a new one
        public void CombineTrainFiles(ArrayList trainFiles, string newTrainFile)
        {
            // Merging is done by the managed auto-scan object.
            oManaged.CombineFiles(trainFiles, newTrainFile);
        }
        //The Study folder is where the train files might be placed
        public string GetStudyFolder()
        {
            // Comes from the api's file settings.
            return this.api.files.StudyFolder;
        }
        //The Harvest Processing
        //Draw Rectangles around the ROI Regions found in the Image
        public void DrawAutoScanROIs()
        {
            // Forces every region to be drawn, whatever its stored check state. The overlay is not
            // cleared here, so callers clear it first when old marks must go.
            this.RedrawAll = true;
            this.RegionsSelectedChanged(false);
        }
        /// <summary>
        /// Fetches the current check states from the settings window and draws them. When
        /// clearOverlay is false, only regions whose state changed are drawn over the existing
        /// overlay.
        /// </summary>
        public void RegionsSelectedChanged(bool clearOverlay)
        {
            bool[] bChecked;
            if (this.XAS != null && this.XAS.GetRegionsChecked(out bChecked))
            {
                //If drawing fails, it is tried once more
                if (!this.DrawRegions(bChecked, clearOverlay))
                    this.DrawRegions(bChecked, clearOverlay);
            }
        }
        

        public void ClearManagedRegions()
        {
            // Empties the managed list in place, so MgdObjRegions also becomes empty while it
            // refers to it, and empties the settings window's list to match.
            this.oManaged.regions.Clear();
            this.XAS.ClearRegionsList();
        }
        /// <summary>
        /// Draws the outline of each region whose check state changed, or all of them when
        /// RedrawAll is set. Checked regions use the active group's outer line color and unchecked
        /// ones light green, both 3 wide, so a redraw fully covers the earlier line. It returns
        /// false on any exception, for example when RegionChecked is shorter than regChecked.
        /// </summary>
        private bool DrawRegions(bool[] regChecked, bool clearOverlay)
        {
            try
            {
                if (clearOverlay)
                {
                    this.ClearAllOverlays();
                }
                //Get regions from list, draw on picture Box
                XTAutoScanManagedLib.ManagedRegion mr;
                int regionCount = this.oManaged.regions.Count;
                // With no regions it returns early and leaves RedrawAll set.
                if (regionCount <= 0) return true;
                int ActiveCapGrpIndex = this.api.captureGroup.ActiveCaptureGroupIndex;
                System.Drawing.Color ColorO = Color.Empty, ColorI = Color.Empty;
                api.captureGroup.GetLineColors(ActiveCapGrpIndex, ref ColorO, ref ColorI);               

                System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(this.pictureBox1.Image);
                System.Drawing.Pen penR = new System.Drawing.Pen(Color.LightGreen, 3);
                System.Drawing.Pen penB = new System.Drawing.Pen(ColorO, 3);
                System.Drawing.Pen penG = new System.Drawing.Pen(ColorI);
                for (int i = 0; i < regChecked.Length; i++)
                {   //Only redraw new ones. If redrawAll then its a new image 
                    if (this.RedrawAll || this.RegionChecked[i] != regChecked[i])
                    {
                        //Mouse click handling
                        this.RegionChecked[i] = regChecked[i];
                        System.Drawing.Pen p;
                        if (this.RegionChecked[i]) p = penB;
                        else p = penR;


                        mr = (XTAutoScanManagedLib.ManagedRegion)oManaged.regions[i];
                        // Draws Count - 1 segments between consecutive points, with no closing
                        // segment here. For example, 5 points give 4 lines.
                        int numpoints = mr.points.Count - 1;
                        // Spot circles are drawn from their center minus the radius, with width
                        // and height equal to the diameter.
                        int spotsize = mr.SpotRadius * 2;
                        for (int j = 0; j < numpoints; j++)
                        {
                            XTAutoScanManagedLib.XTPoint xtp1 = (XTAutoScanManagedLib.XTPoint)mr.points[j];
                            XTAutoScanManagedLib.XTPoint xtp2 = (XTAutoScanManagedLib.XTPoint)mr.points[j + 1];
                            g.DrawLine(p, xtp1.x, xtp1.y, xtp2.x, xtp2.y);
                        }
                        //Draw Spots
                        for (int j = 0; j < mr.spots.Count; j++)
                        {
                            XTAutoScanManagedLib.XTPoint xtp1 = (XTAutoScanManagedLib.XTPoint)mr.spots[j];
                            g.DrawEllipse(penG, xtp1.x - mr.SpotRadius, xtp1.y - mr.SpotRadius, spotsize, spotsize);
                        }
                    }
                }

                this.RedrawAll = false;
                g.Dispose();
                this.pictureBox1.Invalidate();
            }
            catch (Exception ex)
            {
                api.UpdateStatusBarLog("DrawRegions Error: " + ex.Message);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Builds one list row per region and marks every region checked. For example, topPoint (5,
        /// 120), dProbability 0.873 and Size 12345.6 give " [5, 120]  \t87% \t12,346". Two spaces
        /// are padded for each coordinate below 10.
        /// </summary>
        private bool GetRegionInfo(out string[] info, out bool[] regChecked)
        {
            int regionCount = this.MgdObjRegions.Count;
            regChecked = new bool[regionCount];
            info = new string[regionCount];

            int cnt = 1;
            for (int i = 0; i < regionCount; i++)
            {
                regChecked[i] = true;

                XTAutoScanManagedLib.ManagedRegion mr = (XTAutoScanManagedLib.ManagedRegion)this.oManaged.regions[i];

                int probability = (int)(mr.dProbability * 100.0f);
                string pad = "";
                pad += (mr.topPoint.x < 10) ? "  " : "";
                pad += (mr.topPoint.y < 10) ? "  " : "";

                info[i] = string.Format(" [{0}, {1}]{2}\t{3}% \t{4}", mr.topPoint.x, mr.topPoint.y, pad, probability.ToString("##0"), mr.Size.ToString("#,##0"));


                cnt++;
                // cnt runs one ahead of i. With MaxRegionCount 3, it reaches 4 after index 2 and
                // the loop stops, so later rows stay null and their check flags stay false.
                if (this.MaxRegionCount > 0 && cnt > this.MaxRegionCount) break;
            } 
            return true;
        }
        #endregion
      
        #region Create and Harvest Drawing Items
        public bool HarvestSelectedItems(CommonTypesParms.actionDelegate aDelegate, int[] selItems, bool doUVCut)
        {
            // Capture is always requested here; cutting only when doUVCut is true. The method
            // returns right after starting the worker, and the outcome arrives through the
            // callback.
            this.thrCutItems = doUVCut;
            this.thrCaptureItems = true;
            this.thrSelectedItems = selItems;
            this.thrXasCallback = aDelegate; // the callback!
            this.processThread = new Thread(new ThreadStart(this.HarvestSelectedItemsThr));
            this.processThread.Priority = ThreadPriority.AboveNormal;
            this.processThread.Start();
            return true;
        }

        //Cut selected items
        public void HarvestSelectedItemsThr()
        {
            // With an invalid image the callback gets -1 so the caller stops waiting.
            if (!this.CheckValidXTImage() || (!this.thrCutItems && !this.thrCaptureItems))
            {
                if (this.thrXasCallback != null)
                    this.thrXasCallback(CommonTypesParms.callbackAction.mmDrasazoAutoScanHarvest, -1F, -1F);
                return;
            }

            // When the active cap is not on the slide or not in view, a cap is placed first; if
            // that fails, the harvest ends with -1.
            if (!this.api.ActiveCapOnSlide() || !this.api.hardware.GetStageCapInView())
            {
                if (!api.PlaceCap())
                {
                    if (this.thrXasCallback != null)
                        this.thrXasCallback(CommonTypesParms.callbackAction.mmDrasazoAutoScanHarvest, -1F, -1F);
                    return;
                }
            }

            Cursor tmpCursor = this.Cursor;
            Cursor = Cursors.WaitCursor;
            // Marks the chosen indexes as selected in the auto-scan group before cutting and
            // capturing.
            this.api.captureGroup.SelectItemsInGroup(this.AutoScanGroupIndex, this.thrSelectedItems, true);

            bool success = true;
            string errorstr;
            // The order of capture and cut follows the cut-control setting; the second step runs
            // only if the first succeeds, and a failure of either fails the harvest.
            bool lcmFirst =  this.api.GetCutControlLcmFirst();
            try
            {
                if (lcmFirst) 
                {
                    success = this.CaptureHarvestItems(out errorstr);
                    if (success) success = this.CutHarvestItems(out errorstr);
                }
                else
                {
                    success = this.CutHarvestItems(out errorstr);
                    if (success) success = this.CaptureHarvestItems(out errorstr);
                }
            }
            catch (Exception ex)
            {
                this.api.UpdateStatusBarLog("AutoScanXT Harvest Error: " + ex.Message);
                success = false; // a step that throws is a failed harvest
            }
            // The cut and capture mode is reset whether the harvest succeeded or not.
            this.api.SetCutCaptureMode(lcmCutMode.NONE,0);

            if (this.thrXasCallback != null)
            {
                float fRet = success ? 1 : -1;
                this.thrXasCallback(CommonTypesParms.callbackAction.mmDrasazoAutoScanHarvest, fRet, fRet);
            }
            Cursor = tmpCursor;
        }

        //Cuts the items of the auto-scan capture group
        private bool CutHarvestItems(out string errorstr)
        {
            errorstr = "";
            bool success = true;
            
            // In LCM-only mode there is nothing to cut, and the step counts as done.
            if (this.XASLcmOnly || this.api.LcmOnly) return true;

            if (this.thrCutItems)
            {
                ArrayList al = new ArrayList();
                float len = this.api.captureGroup.cutCaptureSettings.DashedCutLength;
                float skip = this.api.captureGroup.cutCaptureSettings.DashedSkipLength;
                // Builds dashed cut paths for the auto-scan group from the configured dash and
                // skip lengths, then sends them to the cutter.
                success = this.api.captureGroup.GetCuttingPoints(this.AutoScanGroupIndex
                    , 0.0f, 0.0f, 0.0f, 0.0f, len, skip, ref al, ref errorstr,
                    1.0F, 0, 0, lcmCutMode.MODE_DASHED);
                if (success)
                {
                    int viaID = 0;
                    success = this.api.CutItems(al, true, ref viaID, ref errorstr,true, true); 
                }
            }
            return success;
        }
        //Captures the items of the auto-scan capture group
        private bool CaptureHarvestItems(out string errorstr)
        {
            errorstr = "";
            bool success = true;
            if (this.thrCaptureItems)
            {
                ArrayList al = new ArrayList();
                // Gets capture points for the auto-scan group. The dashed mode is set just before
                // capturing.
                success = this.api.captureGroup.GetCapturingPoints(this.AutoScanGroupIndex, 0.0f
                    , 0.0f, 0.0f, 0.0f, ref al, ref errorstr, lcmCutMode.MODE_DASHED);
                if(success)
                {
                    int viaID = 0;
                    this.api.SetCutCaptureMode(lcmCutMode.MODE_DASHED, 0);    
                    success = this.api.CaptureItems(this.AutoScanGroupIndex, true, 0.0f, 0.0f, 0.0f, 0.0f, false, ref viaID, ref errorstr);
                }
                else if (al.Count == 0)
                {
                    // Failing with no points at all means there was nothing to capture, which
                    // counts as success.
                    success = true; 
                }

            }
            return success;
        }

        //Copies the current regions from the autoscan image into the active capture groupt
        public bool CopyItemsToCaptureGroup(int[] selItems)
        {
            // Copying needs stage positions, so an invalid image refuses it.
            if (!this.CheckValidXTImage()) return false;

            bool bLCM = this.XASLcmOnly || this.api.LcmOnly;

            bool success = true;

            //Transfer all drawing items over
            //For ones selected already, we need to copy them into the active group
            
            foreach (int i in selItems)
            {
                // Each index refers to MgdObjRegions. uvpoints and spotsMicron are filled by
                // CreateDrawingItemsList, so that must have run for these regions.
                XTAutoScanManagedLib.ManagedRegion mr = (XTAutoScanManagedLib.ManagedRegion)this.MgdObjRegions[i];

                System.Drawing.PointF tp = this.PixelPointToMicrons(mr.topPoint);
                System.Drawing.PointF ep = this.PixelPointToMicrons(mr.endPoint);

                ArrayList points = new ArrayList();
                ArrayList pointscopy = new ArrayList(mr.uvpoints);
                for (int j = 0; j < mr.spotsMicron.Count; j++)
                {
                    points.Add(mr.spotsMicron[j]);
                }
                
                // An item that fails makes the result false; CopiedActGroup tells the capture
                // group whether this region was copied before.
                success &= this.api.captureGroup.AddDrawingItem(CommonTypesParms.drawingPrimitiveTypes.Polygon
                    , this.ImageScale, bLCM, mr.CopiedActGroup, tp, ep, pointscopy, points);
                // Marked after the first copy, so later copies of this region pass true.
                mr.CopiedActGroup = true;
                
            }
            // Refreshes every view that shows capture-group items, once after all items are added.
            api.UpdateOverlay();
            api.UpdateOverlayOnStaticImages();
            api.UpdateSelectControl();
            api.UpdateOverview();
            return success;
        }

        public bool CreateDrawingItemsList(bool bDrawItems)
        {
            // Starting from an empty group keeps one drawing item per current region.
            this.api.captureGroup.DeleteAllItemsInGroup(this.AutoScanGroupIndex);

            //Most important function, Creates a DrawingItem for every Region and sets its Cut geometry
            bool success = true;
            string errStr = null;
            float dRadius = this.api.captureGroup.cutCaptureSettings.IRSpotRadius; //radius of the laser spot in microns
            float dOutterRadius = (float)this.api.captureGroup.cutCaptureSettings.IRSpotOuterRadius; //radius of the laser spot in microns
            int iPower = this.api.captureGroup.cutCaptureSettings.IRPower;
            int iDuration = this.api.captureGroup.cutCaptureSettings.IRDuration;
            // Spot radius in pixels, truncated. For example, 5 microns at 0.5 microns per pixel
            // gives 10.
            int spotsize = (int)(dRadius / ImageScale);

            Color fColor = Color.Red;
            materialType slidetype = GetSlideTypeAtImagePosition();
            int itemID = 0;

            for (int i = 0; i < this.MgdObjRegions.Count; i++)
            {
                XTAutoScanManagedLib.ManagedRegion mr = (XTAutoScanManagedLib.ManagedRegion)this.MgdObjRegions[i];
                mr.SpotRadius = spotsize;
                // A region with no points is skipped and keeps its earlier spot lists.
                if (mr.points.Count > 0)
                {
                    // The first vertex starts the polygon primitive; the remaining vertices are
                    // appended in order.
                    PointF ptf = this.PixelPointToMicrons((XTAutoScanManagedLib.XTPoint)mr.points[0]);
                    DrawingItems.DrawingItem di = new DrawingItems.DrawingItem(CommonTypesParms.drawingPrimitiveTypes.Polygon,
                          ptf, ptf, fColor, fColor, fColor, fColor, (this.api.captureGroup.pixelFilterMinimum * ImageScale));

                    for (int j = 1; j < mr.points.Count; j++)
                    {
                        XTAutoScanManagedLib.XTPoint xtp = (XTAutoScanManagedLib.XTPoint)mr.points[j];
                        PointF p = this.PixelPointToMicrons(xtp);
                        di.Primitive.AddPoint(p);
                    }
                    // Keeps the micron outline on the region for CopyItemsToCaptureGroup.
                    mr.uvpoints = new ArrayList(di.Primitive.Points);
                    System.Drawing.PointF start = this.PixelPointToMicrons(mr.topPoint);
                    System.Drawing.PointF end = this.PixelPointToMicrons(mr.endPoint);
                    di.Primitive.StartBoundary = start;
                    di.Primitive.EndBoundary = end;
                    // itemID is filled by the capture group and names the item for AddTackingSpots
                    // below.
                    api.captureGroup.AddAutoScanDrawingItem(di, ref itemID, ref errStr);
                    // Only cut regions get spots: laser spots sized from the settings in LCM-only
                    // mode, tacking spots added in the group otherwise.
                    if (mr.RegionBelongTo == (int)XTAutoScanManagedLib.BelongTo.UVCut)
                    {
                        if (XASLcmOnly || api.LcmOnly)
                        {
                            di.FillInLaserSpots(dRadius, dOutterRadius, fColor, fColor, iPower, iDuration, 0); //Fill spots with laser dimensions
                        }
                        else
                        {
                            api.captureGroup.AddTackingSpots(AutoScanGroupIndex, itemID, 1F);
                        }    
                    }
                    di.CalcCaptureArea();
                    di.Primitive.CalcCutArea();
                    // The region's Size shown in the region list is the item's cut area.
                    mr.Size = di.CutArea;
                    mr.spots = new ArrayList();
                    // Spot centers are stored in microns for copying and in pixels for drawing in
                    // DrawRegions.
                    if (di.LaserSpots.Count > 0) //Pixel positions for Spots
                    {
                        for (int j = 0; j < di.LaserSpots.Count; j++)
                        {
                            System.Drawing.PointF ptmicrons = ((DrawingItems.DrawingPrimitive)di.LaserSpots[j]).CenterPoint;
                            mr.spotsMicron.Add(ptmicrons);
                            XTAutoScanManagedLib.XTPoint xtp = this.MicronsToPixelPoint(ptmicrons);
                            mr.spots.Add(xtp);
                        }

                    }

                }
            }
            // When drawing is requested, the overlay is rebuilt and every region outline is drawn.
            if (bDrawItems)
            {
                this.ClearAllOverlays();
                this.DrawAutoScanROIs();
            }
            return success;
        }

        public materialType GetSlideTypeAtImagePosition()
        {
            // Stays LCM when no slide is found at the image position or no container is returned
            // for it.
            materialType retval = materialType.LCM;
            int slideID = 0;
            this.api.container.GetSlideIDAtPosition(this.ImageX, this.ImageY, ref slideID);
            if (slideID > 0)
            {
                Container.container msl = this.api.container.GetLCMContainer(slideID);
                if (msl != null) retval = msl.MaterialType;
            }
            return retval;
        }
        public bool DefaultLCMOnly()
        {
            // LCM-only is the default for LCM slides or when the api is already in LCM-only mode.
            return (this.GetSlideTypeAtImagePosition() == materialType.LCM || this.api.LcmOnly);
        }
        #endregion
     
        #region Add and Remove Pixel Image clicks

        private void menuItemPixelRemovePoint_Click(object sender, System.EventArgs e)
        {
            // The index is checked against the current count before removal. The whole overlay is
            // then rebuilt, so the removed marker disappears.
            if (selIndex >= 0)
            {
                if (selType == PixelType.BCK && selIndex < this.PointsBKG.Count)
                {
                    this.PointsBKG.RemoveAt(selIndex);
                }
                else if (selType == PixelType.ROI && selIndex < this.PointsROI.Count)
                {
                    this.PointsROI.RemoveAt(selIndex);
                }
                this.ClearAllOverlays();
                this.DrawPixelClicks();
            }
        }

        private bool FindNearestPixelClicks(XTAutoScanManagedLib.XTPoint xtp, out int clickIndex, out PixelType ptype)
        {
            bool bFound = false;
            // Comparing squared distances avoids a square root. With a radius of 3 the limit is 9:
            // an offset of (2, 2) gives 8 and hits, while (3, 1) gives 10 and misses.
            int radiusA = this.RadiusOfInfluence * this.RadiusOfInfluence; //Use Squares
            clickIndex = 0;
            ptype = PixelType.BCK;
            foreach (XTAutoScanManagedLib.XTPoint p in this.PointsBKG)
            {
                if (DistSqrBetPoints(p, xtp) <= radiusA)
                {
                    bFound = true;
                    break;
                }
                clickIndex++;
            }
            // clickIndex counts the points passed before a hit, so it is only meaningful when true
            // is returned. Background clicks win over ROI clicks at the same spot.
            if (!bFound)
            { //Not found in BCK search ROI
                clickIndex = 0;
                ptype = PixelType.ROI;
                foreach (XTAutoScanManagedLib.XTPoint p in this.PointsROI)
                {
                    if (DistSqrBetPoints(p, xtp) <= radiusA)
                    {
                        bFound = true;
                        break;
                    }
                    clickIndex++;
                }
            }//if-Not found in BCK
            return bFound;
        }
        private int DistSqrBetPoints(XTAutoScanManagedLib.XTPoint p1, XTAutoScanManagedLib.XTPoint p2)
        {
            int x = p1.x - p2.x;
            int y = p1.y - p2.y;
            int retval = x * x + y * y;

            return retval;
        }

        public void ClearPixelClicks(PixelType pixType, bool resetImage)
        {
            // Any type other than ROI clears the background clicks.
            if (pixType == PixelType.ROI)
            {
                this.PointsROI.Clear();
            }

            else this.PointsBKG.Clear();
            // Rebuilding the overlay removes the markers from the image; without it they stay
            // drawn.
            if (resetImage) this.ClearAllOverlays();
        }

        /// <summary>
        /// Adds the click to its list and draws only the new marker, without a full redraw: a
        /// shaded circle of the influence radius, then a red ring for ROI or a blue square with an
        /// X for background.
        /// </summary>
        private void AddClickPixel(int x, int y)
        {
            try
            {
                XTAutoScanManagedLib.XTPoint xtp = new XTAutoScanManagedLib.XTPoint(x, y);
                Color col;

                if (this.ClickPixelType == PixelType.ROI)
                {    //In PixelLearnClasifier ROI=0 (Red)
                    this.PointsROI.Add(xtp);
                    col = Color.Red;
                }
                else
                {    //In PixelLearnClasifier BCK=1 (Blue)
                    this.PointsBKG.Add(xtp);
                    col = Color.Blue;
                }
                System.Drawing.Pen p = new System.Drawing.Pen(col);
                // Alpha 80 makes the shading translucent, so the image stays visible under it.
                System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(80, col));
                int radius = this.RadiusOfInfluence;//Radius Association with point
                
                System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(this.pictureBox1.Image);
                g.DrawEllipse(p, x - radius, y - radius, radius * 2, radius * 2);
                g.FillEllipse(brush, x - radius, y - radius, radius * 2, radius * 2);
                //Draw Icon at clicked point
                if (this.ClickPixelType == PixelType.ROI)
                {    //Draw Circle
                    g.DrawEllipse(p,
                        xtp.x - this.RadiusDraw, xtp.y - this.RadiusDraw,
                        this.RadiusDraw * 2, this.RadiusDraw * 2);
                }
                else
                {    //Draw Square with x in it
                    g.DrawRectangle(p,
                        xtp.x - this.RadiusDraw, xtp.y - this.RadiusDraw,
                        this.RadiusDraw * 2, this.RadiusDraw * 2);
                    g.DrawLine(p,
                    xtp.x - this.RadiusDraw, xtp.y - this.RadiusDraw,
                    xtp.x + this.RadiusDraw, xtp.y + this.RadiusDraw);
                    g.DrawLine(p,
                    xtp.x + this.RadiusDraw, xtp.y - this.RadiusDraw,
                    xtp.x - this.RadiusDraw, xtp.y + this.RadiusDraw);
                }
                g.Dispose();
                this.pictureBox1.Invalidate();
            }
            catch (Exception ex)
            {
                api.UpdateStatusBarLog("AutoScanXT PixelLearn Error: Add Pixel... " + ex.Message);
            }
        }

        public void DrawPixelClicks()
        {
            try
            {
                PixelSetting settings;
                // The influence radius is refreshed from the settings first, so the drawn circles
                // and the right-click hit test match the current setting.
                if (this.XAS.GetPixelAnalysisSetting(out settings))
                {
                    this.RadiusOfInfluence = settings.AreaInfluence;
                }
                int radius = this.RadiusOfInfluence;
                System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(this.pictureBox1.Image);
                if (this.PointsBKG.Count > 0)
                {
                    System.Drawing.Pen p = new System.Drawing.Pen(System.Drawing.Color.Blue);
                    System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(80, System.Drawing.Color.Blue));
                    foreach (XTAutoScanManagedLib.XTPoint pt in this.PointsBKG)
                    {
                        g.DrawEllipse(p, pt.x - radius, pt.y - radius, radius * 2, radius * 2);
                        g.FillEllipse(brush, pt.x - radius, pt.y - radius, radius * 2, radius * 2);
                        //Draw Square with x in it
                        g.DrawRectangle(p,
                            pt.x - this.RadiusDraw, pt.y - this.RadiusDraw,
                            this.RadiusDraw * 2, this.RadiusDraw * 2);
                        g.DrawLine(p,
                            pt.x - this.RadiusDraw, pt.y - this.RadiusDraw,
                            pt.x + this.RadiusDraw, pt.y + this.RadiusDraw);
                        g.DrawLine(p,
                            pt.x + this.RadiusDraw, pt.y - this.RadiusDraw,
                            pt.x - this.RadiusDraw, pt.y + this.RadiusDraw);
                    }
                }
                if (this.PointsROI.Count > 0)
                {
                    System.Drawing.Pen p = new System.Drawing.Pen(System.Drawing.Color.Red);
                    System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(80, System.Drawing.Color.Red));
                    foreach (XTAutoScanManagedLib.XTPoint pt in this.PointsROI)
                    {
                        g.DrawEllipse(p, pt.x - radius, pt.y - radius, radius * 2, radius * 2);
                        g.FillEllipse(brush, pt.x - radius, pt.y - radius, radius * 2, radius * 2);
                        //Draw Circle
                        g.DrawEllipse(p,
                            pt.x - this.RadiusDraw, pt.y - this.RadiusDraw,
                            this.RadiusDraw * 2, this.RadiusDraw * 2);
                    }
                }
                g.Dispose();
                this.pictureBox1.Invalidate();
            }
            catch (Exception ex)
            {
                api.UpdateStatusBarLog("AutoScanXT PixelLearn Error: Draw Pixels... " + ex.Message);
            }
        }
        #endregion

        #region Classifier Code
        public bool DoPixelProcessing(CommonTypesParms.actionDelegate aDelegate)
        {
            // Clearing happens on the calling thread before the worker starts, so the region list
            // is empty during the run.
            this.ClearManagedRegions();

            this.XASLcmOnly = this.XAS.LCMOnlyChecked;
            this.thrXasCallback = aDelegate; // the callback!
            this.processThread = new Thread(new ThreadStart(this.DoPixelProcessingThr));
            this.processThread.Priority = ThreadPriority.BelowNormal;
            this.processThread.Start();
            return true;
        }
        public void DoPixelProcessingThr()
        {
            // Each early exit reports -1 so the caller is released.
            if (this.PointsBKG == null || this.PointsROI == null)
            {
                if (this.thrXasCallback != null)
                    this.thrXasCallback(CommonTypesParms.callbackAction.mmDrasazoAutoScanPixelLearn, -1F, -1F);
                return;
            }
            if (this.originalImage == null)
            {
                if (this.thrXasCallback != null)
                    this.thrXasCallback(CommonTypesParms.callbackAction.mmDrasazoAutoScanPixelLearn, -1F, -1F);
                return;
            }

            PixelSetting psettings;
            if (!this.XAS.GetPixelAnalysisSetting(out psettings))
            {
                if (this.thrXasCallback != null)
                    this.thrXasCallback(CommonTypesParms.callbackAction.mmDrasazoAutoScanPixelLearn, -1F, -1F);
                return;
            }
            //Setup Cursor
            Cursor tmpCursor = this.Cursor;
            Cursor = Cursors.WaitCursor;
            this.api.UpdateStatusBarLog("Pixel learning: Started.");
            // Stays false when the managed call throws. The steps after it still run on whatever
            // regions the managed object holds.
            bool rv = false;

            //Create and Do the Algorithm
            string imageName = this.ImageFilename; //Managed to Unmanaged with Strings causes Errors
            string trainFile = psettings.TrainFilename; //Managed to Unmanaged with Strings causes Errors
            XTAutoScanManagedLib.ManagedPixelSetting mps = new XTAutoScanManagedLib.ManagedPixelSetting();
            mps.fLLROffset = psettings.LLROffset;
            mps.fNumMode = psettings.NumMode;
            mps.iAreaInfluence = psettings.AreaInfluence;
            mps.iMinROISize = psettings.MinROISize;
            mps.iProcMode = psettings.ProcMode;
            mps.iClasChoice = psettings.ClassChoice;
            mps.iDebugFlag = psettings.DebugFlag;

            // The image size comes from the loaded bitmap, while the managed side receives the
            // file path.
            XTAutoScanManagedLib.XTPoint p = new XTAutoScanManagedLib.XTPoint(this.originalImage.Width, this.originalImage.Height);
            mps.imageDim = p;
            mps.ImageFile = imageName;
            mps.TrainingFile = trainFile;
            mps.bGetHoles = this.XAS.GetRegionHoles;
            mps.lMaxROISize = psettings.MaxROISize;
            mps.lMaxROICount = psettings.MaxROICount;
            this.MaxRegionSize = psettings.MaxROISize;
            this.MaxRegionCount = psettings.MaxROICount;
            try
            {
                // Trains from the click lists and fills oManaged.regions; MgdObjRegions is pointed
                // at it again afterwards.
                rv = this.oManaged.DoPixelProcessing(mps, this.PointsBKG, this.PointsROI);
                this.MgdObjRegions = oManaged.regions;
            }
            catch (Exception ex)
            {
                api.UpdateStatusBarLog("AutoScanXT Pixel Analysis Error: " + ex.Message);
            }

            // Builds drawing items without drawing; the overlay is left for later calls such as
            // DrawAutoScanROIs.
            this.CreateDrawingItemsList(false);

            string[] info;
            // Replaces RegionChecked with an all-true array sized to the new regions, so it lines
            // up with the settings list.
            this.GetRegionInfo(out info, out this.RegionChecked);
            this.XAS.FillRegionsList(info);
            if (this.thrXasCallback != null)
            {
                float fRet = rv ? 1 : -1;
                this.thrXasCallback(CommonTypesParms.callbackAction.mmDrasazoAutoScanPixelLearn, fRet, fRet);
            }
            api.UpdateStatusBarLog("Pixel learning: Completed.");
            Cursor = tmpCursor;
        }

        public bool DoAutoScanClassification(CommonTypesParms.actionDelegate aDelegate, bool doSubImage, bool doObject)
        {
            // Clears the regions and the overlay on the calling thread, then stores the requested
            // stages for the worker.
            this.ClearManagedRegions();
            this.XASLcmOnly = this.XAS.LCMOnlyChecked;
            this.ClearAllOverlays();
            this.thrDoSubImageClass = doSubImage;
            this.thrDoObjectClass = doObject;
            this.thrXasCallback = aDelegate; // the callback!
            this.processThread = new Thread(new ThreadStart(this.DoAutoScanClassificationThr));
            this.processThread.Priority = ThreadPriority.BelowNormal;
            this.processThread.Start();
            return true;
        }
        public void DoAutoScanClassificationThr()
        {
            try
            {
                Cursor tmpCursor = this.Cursor;
                Cursor = Cursors.WaitCursor;

                // Pixel classification always runs. Sub-image and object classification follow
                // only when requested and when every earlier stage succeeded.
                bool bSuccess = this.DoPixelClassification(this.thrDoSubImageClass || this.thrDoObjectClass);

                if (bSuccess && this.thrDoSubImageClass)
                {
                    bSuccess = this.DoSubImageClassification(this.thrDoObjectClass);
                }
                if (bSuccess && this.thrDoObjectClass)
                {
                    bSuccess = this.DoObjectClassification();
                }

                // The region list is rebuilt only on success; after a failure it stays empty from
                // ClearManagedRegions.
                if (bSuccess)
                {
                    this.MgdObjRegions = oManaged.regions;
                    this.CreateDrawingItemsList(false);
                    string[] info;
                    this.GetRegionInfo(out info, out this.RegionChecked);
                    this.XAS.FillRegionsList(info);
                }
                if (this.thrXasCallback != null)
                {
                    float fRet = bSuccess ? 1 : -1;
                    this.thrXasCallback(CommonTypesParms.callbackAction.mmDrasazoAutoScan, fRet, fRet);
                }
                Cursor = tmpCursor;
            }
            catch (Exception ex) //Catch MemoryPoolNOt empty and other exceptions
            {
                // Any exception reports -1, logs the message and shows an error box.
                if (this.thrXasCallback != null) //This should reset everything
                    this.thrXasCallback(CommonTypesParms.callbackAction.mmDrasazoAutoScan, -1F, -1F);
                api.UpdateStatusBarLog("AutoScanXT Scan Process: " + ex.Message);
                string m = "AutoScanXT process error. If this problem persists, please exit and restart the software.";
                MessageBox.Show(this, m, "Scan Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Runs on the calling thread and uses the trained file named in the pixel settings. It
        /// returns false without an image or settings.
        /// </summary>
        public bool DoPixelClassification(bool drawMyRegions)
        {
            api.UpdateStatusBarLog("Pixel classification: Started.");
            bool rv = false;
            if (this.originalImage == null) return false;

            PixelSetting psettings;
            if (!this.XAS.GetPixelAnalysisSetting(out psettings)) return false;

            XTAutoScanManagedLib.ManagedPixelSetting mps = new XTAutoScanManagedLib.ManagedPixelSetting();
            XTAutoScanManagedLib.XTPoint xtp = new XTAutoScanManagedLib.XTPoint(this.originalImage.Width, this.originalImage.Height);
            mps.imageDim = xtp;
            mps.ImageFile = this.ImageFilename;
            mps.TrainingFile = psettings.TrainFilename;
            mps.bGetHoles = this.XAS.GetRegionHoles;
            mps.lMaxROISize = psettings.MaxROISize;
            mps.lMaxROICount = psettings.MaxROICount;
            this.MaxRegionSize = psettings.MaxROISize;
            this.MaxRegionCount = psettings.MaxROICount;
            rv = oManaged.DoPixelClassification(mps);
            api.UpdateStatusBarLog("Pixel classification: Completed.");
            return rv; 
        }
      
        #endregion

        #region SubImage Classification
        private void menuItemSubImgRemovePoly_Click(object sender, System.EventArgs e)
        {
            // Same removal pattern as for pixel clicks, applied to polygons.
            if (selIndex >= 0)
            {
                if (selType == PixelType.BCK && selIndex < this.PolygonsBCK.Count)
                {
                    this.PolygonsBCK.RemoveAt(selIndex);
                }
                else if (selType == PixelType.ROI && selIndex < this.PolygonsROI.Count)
                {
                    this.PolygonsROI.RemoveAt(selIndex);
                }
                this.ClearAllOverlays();
                this.DrawSubImagePolygons();
            }
        }

        /// <summary>
        /// A hit means the point lies in the polygon, as decided by HitTest. Background polygons
        /// are searched first, and clickIndex is valid only when true is returned.
        /// </summary>
        private bool FindNearestPolygonClick(XTAutoScanManagedLib.XTPoint xtp, out int clickIndex, out PixelType ptype)
        {
            bool bFound = false;
            clickIndex = 0;
            ptype = PixelType.BCK;

            foreach (XTAutoScanManagedLib.ManagedRegion mr in this.PolygonsBCK)
            {
                if (mr.HitTest(xtp, true)) //Get actual points
                {
                    bFound = true;
                    break;
                }
                clickIndex++;
            }
            if (!bFound)
            { //Not found in BCK search ROI
                clickIndex = 0;
                ptype = PixelType.ROI;
                foreach (XTAutoScanManagedLib.ManagedRegion mr in this.PolygonsROI)
                {
                    if (mr.HitTest(xtp, true)) //Get actual points
                    {
                        bFound = true;
                        break;
                    }
                    clickIndex++;
                }
            }//if-Not found in BCK
            return bFound;
        }

        public void ClearSubImagePolygons(PixelType pixType, bool resetImage)
        {
            if (pixType == PixelType.ROI)
                this.PolygonsROI.Clear();
            else
                this.PolygonsBCK.Clear();
            // Without a reset, the removed polygons stay drawn until the next overlay rebuild.
            if (resetImage) this.ClearAllOverlays();
        }

        private void AddSubImagePolygon()
        {
            //Working with Polygon
            if (StartedNewItem)
            {
                StartedNewItem = false;//Delete first so it doesnt show up in later draws
                // A polygon needs more than two vertices. Two clicks give only a line, which is
                // discarded by rebuilding the overlay without it.
                if (NewPolygon.points.Count > 2)
                {
                    // Boundaries are computed before the polygon is stored, for the hit tests and
                    // the managed processing that read it later.
                    NewPolygon.CalcBoundaries();
                    if (ClickPolygonType == PixelType.BCK)
                        PolygonsBCK.Add(NewPolygon);
                    else
                        PolygonsROI.Add(NewPolygon);
                    DrawSelectedRegion(NewPolygon, ClickPolygonType);
                }
                else
                {//Too small
                    //Only an X ray now, so just clear all and redraw
                    this.ClearAllOverlays();
                    this.DrawSubImagePolygons();
                }
                //Reset Last Point
                NewPolygon = null;
            }
        }
        /// <summary>
        /// Draws background polygons in blue, then ROI polygons in red, so red lies on top where
        /// they overlap.
        /// </summary>
        public void DrawSubImagePolygons()
        {
            try
            {
                System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(this.pictureBox1.Image);
                System.Drawing.Pen pBck = new System.Drawing.Pen(System.Drawing.Color.Blue, 3);
                System.Drawing.Pen pRoi = new System.Drawing.Pen(System.Drawing.Color.Red, 3);

                this.DrawRegionGroup(g, pBck, this.PolygonsBCK);
                this.DrawRegionGroup(g, pRoi, this.PolygonsROI);

                g.Dispose();
                this.pictureBox1.Invalidate(); 
            }
            catch (Exception ex)
            {
                api.UpdateStatusBarLog("AutoScanXT TextureLearn Error: Draw Polygons... " + ex.Message);
            }

        }
        /// <summary>
        /// Draws each region's outline, including the closing segment from the last vertex back to
        /// the first.
        /// </summary>
        private void DrawRegionGroup(System.Drawing.Graphics g, System.Drawing.Pen p, ArrayList Regions)
        {
            if (Regions.Count == 0) return;
            try
            {
                foreach (XTAutoScanManagedLib.ManagedRegion mr in Regions)
                {
                    // A region with no points gives lastIndex -1, and the index below throws; the
                    // catch logs it and skips the rest of the group.
                    int lastIndex = mr.points.Count - 1;
                    for (int i = 0; i < lastIndex; i++)
                    {
                        XTAutoScanManagedLib.XTPoint xtp1 = (XTAutoScanManagedLib.XTPoint)mr.points[i];
                        XTAutoScanManagedLib.XTPoint xtp2 = (XTAutoScanManagedLib.XTPoint)mr.points[i + 1];
                        g.DrawLine(p, xtp1.x, xtp1.y, xtp2.x, xtp2.y);
                    }
                    XTAutoScanManagedLib.XTPoint xtp = (XTAutoScanManagedLib.XTPoint)mr.points[lastIndex];
                    XTAutoScanManagedLib.XTPoint xtp3 = (XTAutoScanManagedLib.XTPoint)mr.points[0];
                    g.DrawLine(p, xtp.x, xtp.y, xtp3.x, xtp3.y); //Final closing line
                }
            }
            catch (Exception ex)
            {
                api.UpdateStatusBarLog("AutoScanXT Error: Draw Regions... " + ex.Message);
            }
        }
        /// <summary>
        /// Draws one region's closed outline in red for ROI and blue otherwise, on top of the
        /// current overlay.
        /// </summary>
        public void DrawSelectedRegion(XTAutoScanManagedLib.ManagedRegion mr, PixelType type)
        {
            try
            {
                int lastIndex = mr.points.Count - 1;
                System.Drawing.Color Col = (type == PixelType.ROI) ? Color.Red : Color.Blue;
                System.Drawing.Pen p = new System.Drawing.Pen(Col, 3);
                System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(this.pictureBox1.Image);
                for (int i = 0; i < lastIndex; i++)
                {
                    XTAutoScanManagedLib.XTPoint xtp = (XTAutoScanManagedLib.XTPoint)mr.points[i];
                    XTAutoScanManagedLib.XTPoint xtp2 = (XTAutoScanManagedLib.XTPoint)mr.points[i + 1];
                    g.DrawLine(p, xtp.x, xtp.y, xtp2.x, xtp2.y);
                }
                XTAutoScanManagedLib.XTPoint xtp3 = (XTAutoScanManagedLib.XTPoint)mr.points[lastIndex];
                XTAutoScanManagedLib.XTPoint xtp4 = (XTAutoScanManagedLib.XTPoint)mr.points[0];
                g.DrawLine(p, xtp3.x, xtp3.y, xtp4.x, xtp4.y); //Final closing line

                g.Dispose();
                this.pictureBox1.Invalidate();
            }
            catch (Exception ex)
            {
                api.UpdateStatusBarLog("AutoScanXT Error: Draw Selected... " + ex.Message);
            }
        }

        public bool DoSubImageProcessing(CommonTypesParms.actionDelegate aDelegate)
        {
            // Same start pattern as pixel learning: clear the regions, snapshot LCM-only, start a
            // below-normal worker, return true.
            this.ClearManagedRegions();
           
            this.XASLcmOnly = this.XAS.LCMOnlyChecked;
            this.thrXasCallback = aDelegate; // the callback!
            this.processThread = new Thread(new ThreadStart(this.DoSubImageProcessingThr));
            this.processThread.Priority = ThreadPriority.BelowNormal;
            this.processThread.Start();
            return true;
        }
        /// <summary>
        /// Trains the texture classifier from the drawn polygons, then rebuilds drawing items and
        /// the region list and reports through the callback.
        /// </summary>
        public void DoSubImageProcessingThr()
        {
            if (this.PolygonsBCK == null || this.PolygonsROI == null)
            {
                if (this.thrXasCallback != null)
                    this.thrXasCallback(CommonTypesParms.callbackAction.mmDrasazoAutoScanTextureLearn, -1F, -1F);
                return;
            }
            SubImageSetting sis;
            if (!this.XAS.GetSubImageAnalysisSetting(out sis))
            {
                if (this.thrXasCallback != null)
                    this.thrXasCallback(CommonTypesParms.callbackAction.mmDrasazoAutoScanTextureLearn, -1F, -1F);
                return;
            }
            //Setup Cursor
            Cursor tmpCursor = this.Cursor;
            Cursor = Cursors.WaitCursor;
            api.UpdateStatusBarLog("Texture learning: Started.");
            bool bSuccess = false;

            XTAutoScanManagedLib.ManagedSubImageSetting mis = new XTAutoScanManagedLib.ManagedSubImageSetting();
            mis.iMinROISize = sis.MinROISize;
            mis.iSubImageSize = sis.SubImageSize;
            mis.fLLROffset = sis.LLROffset;
            mis.fNumMode = sis.NumMode;
            mis.iClasChoice = sis.ClassChoice;
            mis.TrainingFile = sis.TrainFilename;
            mis.iDebugFlag = sis.DebugFlag;
            try
            {
                // Any exception leaves bSuccess false; the items and list are still rebuilt.
                bSuccess = this.oManaged.DoSubImageProcessing(mis, this.PolygonsBCK, this.PolygonsROI);
                this.MgdObjRegions = oManaged.regions;
            }
            catch (Exception ex)
            {
                api.UpdateStatusBarLog("AutoScanXT Texture Analysis Error: " + ex.Message);
            }

            this.CreateDrawingItemsList(false);

            string[] info;
            this.GetRegionInfo(out info, out this.RegionChecked);
            this.XAS.FillRegionsList(info);

            if (this.thrXasCallback != null)
            {
                float fRet = bSuccess ? 1 : -1;
                this.thrXasCallback(CommonTypesParms.callbackAction.mmDrasazoAutoScanTextureLearn, fRet, fRet);
            }
            api.UpdateStatusBarLog("Texture learning: Completed.");
            Cursor = tmpCursor;
        }

        /// <summary>
        /// Runs on the calling thread; only the training file name is passed to the managed
        /// classifier.
        /// </summary>
        public bool DoSubImageClassification(bool drawMyRegions)
        {
            api.UpdateStatusBarLog("Texture classification: Started.");
            bool rv = false;

            SubImageSetting sis;
            if (!this.XAS.GetSubImageAnalysisSetting(out sis)) return false;
            XTAutoScanManagedLib.ManagedSubImageSetting mis = new XTAutoScanManagedLib.ManagedSubImageSetting();
            mis.TrainingFile = sis.TrainFilename;
            rv = oManaged.DoSubImageClassification(mis);
            api.UpdateStatusBarLog("Texture classification: Completed.");
            return rv;
        }
        #endregion

        #region Morphology ObjectClassification
        private void menuItemObjRemoveObject_Click(object sender, System.EventArgs e)
        {
            if (selIndex >= 0)
            {
                // Resetting iBckRoi to 0 lets a left click pick the region again.
                if (selType == PixelType.BCK && selIndex < this.ObjectsBCK.Count)
                {
                    XTAutoScanManagedLib.ManagedRegion mr = (XTAutoScanManagedLib.ManagedRegion)this.ObjectsBCK[selIndex];
                    mr.iBckRoi = 0;
                    this.ObjectsBCK.RemoveAt(selIndex);
                }
                else if (selType == PixelType.ROI && selIndex < this.ObjectsROI.Count)
                {
                    XTAutoScanManagedLib.ManagedRegion mr = (XTAutoScanManagedLib.ManagedRegion)this.ObjectsROI[selIndex];
                    mr.iBckRoi = 0;
                    this.ObjectsROI.RemoveAt(selIndex);
                }
                this.ClearAllOverlays();
                this.DrawObjectRegions();
            }
        }

        /// <summary>
        /// Searches picked background regions first, then picked ROI regions. The index returned
        /// refers to the list named by ptype.
        /// </summary>
        private bool FindNearestObjectClick(XTAutoScanManagedLib.XTPoint xtp, out int clickIndex, out PixelType ptype)
        {
            bool bFound = false;
            clickIndex = 0;
            ptype = PixelType.BCK;

            foreach (XTAutoScanManagedLib.ManagedRegion mr in this.ObjectsBCK)
            {
                if (mr.HitTest(xtp, true)) //Get actual points
                {
                    bFound = true;
                    break;
                }
                clickIndex++;
            }
            if (!bFound)
            { //Not found in BCK search ROI
                clickIndex = 0;
                ptype = PixelType.ROI;
                foreach (XTAutoScanManagedLib.ManagedRegion mr in this.ObjectsROI)
                {
                    if (mr.HitTest(xtp, true)) //Get actual points
                    {
                        bFound = true;
                        break;
                    }
                    clickIndex++;
                }
            }//if-Not found in BCK
            return bFound;
        }

        public void ClearObjectSelected(PixelType pixType, bool resetImage)
        {
            if (pixType == PixelType.ROI)
            {
                // Unmarks every region in the list before emptying it, so each can be picked
                // again.
                foreach (XTAutoScanManagedLib.ManagedRegion mr in this.ObjectsROI)
                    mr.iBckRoi = 0; //Set Selcted  to none
                this.ObjectsROI.Clear();
            }
            else
            {
                foreach (XTAutoScanManagedLib.ManagedRegion mr in this.ObjectsBCK)
                    mr.iBckRoi = 0; //Set Selcted  to none
                this.ObjectsBCK.Clear();
            }
            if (resetImage) this.ClearAllOverlays();
        }

    
        /// <summary>
        /// Draws every found region in light green, then the picked ones over them in blue and red.
        /// </summary>
        public void DrawObjectRegions()
        {
            try
            {
                System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(this.pictureBox1.Image);
                System.Drawing.Pen pR = new System.Drawing.Pen(System.Drawing.Color.LightGreen, 3);
                System.Drawing.Pen pBck = new System.Drawing.Pen(System.Drawing.Color.Blue, 3);
                System.Drawing.Pen pRoi = new System.Drawing.Pen(System.Drawing.Color.Red, 3);

                this.DrawRegionGroup(g, pR, this.MgdObjRegions);
                this.DrawRegionGroup(g, pBck, this.ObjectsBCK);
                this.DrawRegionGroup(g, pRoi, this.ObjectsROI);

                g.Dispose();
                this.pictureBox1.Invalidate(); 
            }
            catch (Exception ex)
            {
                api.UpdateStatusBarLog("AutoScanXT Morphology Learn Error: Draw Objects... " + ex.Message);
            }

        }
        //Ensure only ROI, only BCK, or at least 2 of each
        private bool VerifyUserInput(int iRoi, int iBck)
        {
            // Accepts input of only one type, or of at least two of each. For example, (ROI 3, BCK
            // 0) passes, while (0, 0), (1, 1) and (1, 2) fail and (2, 2) passes.
            if (
            ((iBck == 0) && (iRoi > 0)) || ((iBck > 0) && (iRoi == 0)) || ((iBck >= 2) && (iRoi >= 2))
            )
                return true;
            return false;
        }
        //PoseClassifier-DoClassification
        public bool DoObjectProcessing(CommonTypesParms.actionDelegate aDelegate)
        {
            // The count check is made before the regions are cleared, so a refused learn keeps the
            // regions the objects are picked from.
            if (!this.VerifyUserInput(this.ObjectsROI.Count, this.ObjectsBCK.Count))
            {
                // A refused start reports -1 at once on the calling thread.
                aDelegate(CommonTypesParms.callbackAction.mmDrasazoAutoScanObjectLearn, -1F, -1F);
                return false;
            }
            this.ClearManagedRegions();

            this.XASLcmOnly = this.XAS.LCMOnlyChecked;
            this.ClearAllOverlays();
            this.thrXasCallback = aDelegate; // the callback!
            this.processThread = new Thread(new ThreadStart(this.DoObjectProcessingThr));
            this.processThread.Priority = ThreadPriority.BelowNormal;
            this.processThread.Start();
            return true;
        }

        public void DoObjectProcessingThr()
        {
            if (this.ObjectsBCK == null || this.ObjectsROI == null)
            {
                if (this.thrXasCallback != null)
                    this.thrXasCallback(CommonTypesParms.callbackAction.mmDrasazoAutoScanObjectLearn, -1F, -1F);
                return;
            }
            ObjectSetting os;
            if (!this.XAS.GetObjectAnalysisSetting(out os))
            {
                if (this.thrXasCallback != null)
                    this.thrXasCallback(CommonTypesParms.callbackAction.mmDrasazoAutoScanObjectLearn, -1F, -1F);
                return;
            }
            //Setup Cursor
            Cursor tmpCursor = this.Cursor;
            Cursor = Cursors.WaitCursor;
            api.UpdateStatusBarLog("Object learning: Started.");
            bool bSuccess = false;

            XTAutoScanManagedLib.ManagedObjectSetting mos = new XTAutoScanManagedLib.ManagedObjectSetting();
            mos.iMinROISize = os.MinROISize;
            mos.fLLROffset = os.LLROffset;
            mos.fNumMode = os.NumMode;
            mos.iClasChoice = os.ClassChoice;
            mos.TrainingFile = os.TrainFilename;
            mos.iDebugFlag = os.DebugFlag;

            // Checked again on the worker. A refusal restores the cursor and reports -1.
            if (!this.VerifyUserInput(this.ObjectsROI.Count, this.ObjectsBCK.Count)) //Verify we have enough user input
            {
                if (this.thrXasCallback != null)
                    this.thrXasCallback(CommonTypesParms.callbackAction.mmDrasazoAutoScanObjectLearn, -1F, -1F);
                Cursor = tmpCursor;
                return;
            }

            try
            {
                // Learns from the picked regions and refills oManaged.regions, so the regions the
                // picks came from are replaced.
                bSuccess = this.oManaged.DoObjectProcessing(mos, this.ObjectsBCK, this.ObjectsROI);
                this.MgdObjRegions = oManaged.regions;
            }
            catch (Exception ex)
            {
                api.UpdateStatusBarLog("AutoScanXT Morphology Analysis Error: " + ex.Message);
            }

            this.CreateDrawingItemsList(false);

            string[] info;
            this.GetRegionInfo(out info, out this.RegionChecked);
            this.XAS.FillRegionsList(info);

            if (this.thrXasCallback != null)
            {
                float fRet = bSuccess ? 1 : -1;
                this.thrXasCallback(CommonTypesParms.callbackAction.mmDrasazoAutoScanObjectLearn, fRet, fRet);
            }
            api.UpdateStatusBarLog("Object learning: Completed.");
            Cursor = tmpCursor;
        }

        /// <summary>
        /// Runs on the calling thread; only the training file name is passed to the managed
        /// classifier.
        /// </summary>
        public bool DoObjectClassification()
        {
            api.UpdateStatusBarLog("Object classification: Started.");
            bool rv = false;

            ObjectSetting os;
            if (!this.XAS.GetObjectAnalysisSetting(out os)) return false;
            XTAutoScanManagedLib.ManagedObjectSetting mos = new XTAutoScanManagedLib.ManagedObjectSetting();
            mos.TrainingFile = os.TrainFilename;
            rv = oManaged.DoObjectClassification(mos);
            api.UpdateStatusBarLog("Object classification: Completed.");
            return rv; 
        }
        #endregion

    }

}
