// Stand-in for the main program's DrawingItemGraphics.DIGraphics: turns mouse actions of the
// drawing tools on a static image into capture-group items and draws the items back.
using System;
using System.Drawing;
using CommonTypesParms;
using P3API;

namespace DrawingItemGraphics
{
	public class DIGraphics
	{
		private readonly P3api api;
		public bool staticImage;
		public float imagex, imagey, imagescale, boxx, boxy;

		public DIGraphics(P3api api) { this.api = api; }

		public void DrawScale1(Graphics g, Color c) { throw new NotImplementedException(); }
		public void DrawItemsOnStatic(Graphics g, float scale, float originX, float originY, float widthMicrons, float heightMicrons) { throw new NotImplementedException(); }
		public void FindDrawingItemNearLastPoint(contextOperation op, Point pixelPoint, drawingTool tool) { throw new NotImplementedException(); }
		public void DeselectAndSelectItems(Graphics g, int group, int itemIndex, float zoom, int width, int height, bool additive) { throw new NotImplementedException(); }
		public void ProcessMouseDown(Graphics g, int x, int y, int button, drawingTool tool, float zoom, int width, int height) { throw new NotImplementedException(); }
		public void ProcessMouseMove(Graphics g, int x, int y, int button, bool ctrl, drawingTool tool, float zoom, int width, int height) { throw new NotImplementedException(); }
		public void ProcessMouseUp(Graphics g, int x, int y, bool ctrl, drawingTool tool, float zoom, int width, int height) { throw new NotImplementedException(); }
		public void SetLastPoint(Point pixelPoint) { throw new NotImplementedException(); }
		public void MoveObjectToCaptureGroup(Graphics g, int group, float zoom, int width, int height) { throw new NotImplementedException(); }
	}
}
