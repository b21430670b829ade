// Stand-in for the main program's slide overview (roadmap): the overview image of the slide,
// its scale, the active cap and the conversion of an overview selection into a tile grid.
using System;
using System.Drawing;
using CommonTypesParms;

namespace P3API
{
	public partial class P3api
	{
		public bool GetOverviewDefinition(ref int slideID, ref Image overview, ref Size overviewSize, ref float umPerPixelX, ref float umPerPixelY, ref int capID, ref RectangleF capStagePos)
		{ throw new NotImplementedException(); }
		public void GetSlideMicronPosition(int slideID, ref RectangleF slideRect)
		{ throw new NotImplementedException(); }
		public bool GetOverviewItems(ref int videoWidth, ref Rectangle slideBorder, ref Rectangle videoBox, ref Rectangle capLocation, ref int width)
		{ throw new NotImplementedException(); }
		public bool GetSelectedAreaInfo(int slideID, Point startPx, Point endPx, ref PointF scanP0, ref PointF scanP1, bool flag, ref int cols, ref int rows, ref float deltaX, ref float deltaY)
		{ throw new NotImplementedException(); }
	}
}
