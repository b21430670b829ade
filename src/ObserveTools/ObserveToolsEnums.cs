using System.Windows.Forms;

namespace ObserveTools
{
    /// <summary>
    /// Values are declared in order with no explicit numbers, so each mode's integer value follows
    /// its position.
    /// </summary>
    public enum IlluminationMode
    {
        Brightfield,
        Fluorescence,
        PhaseContrast,
        DIC,
    }
    public enum inspectOptionPages
    {
        tabPageFluor,
        tabPageIllumination,
        tabPageFocus,
        tabPageMagnification,
        tabNone,
    }
    /// <summary>
    /// The window a snapshot is shown in: the Static Image window or the AutoScan window.
    /// </summary>
    public enum ImageFormType
    {
        StatForm,
        AutoScan,
    }
}
