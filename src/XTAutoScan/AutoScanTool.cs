/*
 * Declares plain settings types for automatic scanning: a page enum with fixed numbers, three
 * field-only settings structs and a ROI/BCK pixel label.
 */
using System.Windows.Forms;
using System.Drawing.Imaging;
namespace XTAutoScan
{
    /// <summary>
    /// Each member has an explicit value from 0 to 11, so its number stays the same even if members
    /// are reordered.
    /// </summary>
    public enum AutoScanSetPage : int
    { Scan = 0, Regions = 1, Harvest = 2, PixelTrain = 3, SubImageTrain = 4, ObjectTrain = 5, SlideOverview = 6, TiledImage = 7,
      Tile = 8, Mask = 9, EdgeFind = 10, ThreeClass = 11 }

    /// <summary>
    /// As a struct, a default instance holds zero in every number field and null in TrainFilename.
    /// </summary>
    public struct PixelSetting
    {
        public int MinROISize;
        public int AreaInfluence;
        public int ClassChoice;
        public float LLROffset;
        public float NumMode;
        public int ProcMode;
        public int DebugFlag;
        public string TrainFilename;
        public int MaxROISize;
        public int MaxROICount;
    }
    /// <summary>
    /// Adds SubImageSize but has no ProcMode or maximum ROI fields.
    /// </summary>
    public struct SubImageSetting
    {
        public int MinROISize;
        public int SubImageSize;
        public int ClassChoice;
        public float LLROffset;
        public float NumMode;
        public int DebugFlag;
        public string TrainFilename;
    }
    public struct ObjectSetting
    {
        public int MinROISize;
        public int ClassChoice;
        public float LLROffset;
        public float NumMode;
        public int DebugFlag;
        public string TrainFilename;
    }
    public enum PixelType
    { ROI, BCK }
}
