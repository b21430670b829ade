// Stand-in for the main program's Container assembly: the slides on the stage and the cap
// locations (api.container). One PEN slide covers the area of the slide image in the data folder.
using System.Drawing;
using CommonTypesParms;

namespace Container
{
	/// <summary>A slide holder position.</summary>
	public class container
	{
		public int ID;
		public materialType MaterialType;
		public RectangleF StageRect;
	}

	public class ContainerMgr
	{
		public container[] Slides = { new container { ID = 1, MaterialType = materialType.PEN, StageRect = new RectangleF(10000, 5000, 20000, 15000) } };
		/// <summary>Cap centres on the stage (microns) and the cap radius.</summary>
		public PointF[] Caps = { new PointF(20000, 12500) };
		public float CapRadius = 3000;
		public int ActiveCap = 0;

		public materialType ActiveSlideMaterial { get { return Slides[0].MaterialType; } }
		public int GetTotalCapLocations() { return Caps.Length; }
		public void GetSlideIDAtPosition(float x, float y, ref int slideID)
		{
			slideID = 0;
			foreach (container c in Slides) if (c.StageRect.Contains(x, y)) slideID = c.ID;
		}
		public container GetLCMContainer(int slideID)
		{
			foreach (container c in Slides) if (c.ID == slideID) return c;
			return null;
		}
		public RectangleF SlideRect(int slideID)
		{
			container c = GetLCMContainer(slideID);
			return c == null ? RectangleF.Empty : c.StageRect;
		}
	}
}
