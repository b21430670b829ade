// Part of the stand-in for the missing XTAutoScanManagedLib: what a found region is for.
namespace XTAutoScanManagedLib
{
	/// <summary>ManagedRegion.RegionBelongTo: an ordinary region to cut (0) or a hole inside one.</summary>
	public enum BelongTo { UVCut = 0, Hole = 1 }
}
