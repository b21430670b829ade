// Stand-in for the main program's slide overview (roadmap): the overview image of the slide,
// its scale and the active cap, the overlay items drawn on it, and the conversion of an overview
// selection into a tile grid. The overview is slide.png (what the camera sees) shrunk; it covers
// the same stage area, the container's slide.
using System;
using System.Drawing;
using System.IO;
using CommonTypesParms;

namespace P3API
{
	public partial class P3api
	{
		/// <summary>Overview pixels per slide.png pixel, and the overview's microns per pixel.</summary>
		public const int OverviewShrink = 5;
		public const float OverviewMicronsPerPixel = SlideImageMicronsPerPixel * OverviewShrink;

		public PointF OverviewToStage(Point p)
		{
			return new PointF(SlideImageX0 + p.X * OverviewMicronsPerPixel, SlideImageY0 + p.Y * OverviewMicronsPerPixel);
		}
		public Point StageToOverview(float x, float y)
		{
			return new Point((int)Math.Round((x - SlideImageX0) / OverviewMicronsPerPixel), (int)Math.Round((y - SlideImageY0) / OverviewMicronsPerPixel));
		}

		/// <summary>The active slide, its overview image and scale, and the active cap: capStagePos
		/// holds the cap centre (X, Y) and radius (Width, Height) in stage microns; capID is -1
		/// when no cap is defined.</summary>
		public bool GetOverviewDefinition(ref int slideID, ref Image overview, ref Size overviewSize, ref float umPerPixelX, ref float umPerPixelY, ref int capID, ref RectangleF capStagePos)
		{
			if (container.Slides.Length == 0) return false;
			slideID = container.Slides[0].ID;
			using (Bitmap slide = new Bitmap(Path.Combine(files.DataFolder, "slide.png")))
				overview = new Bitmap(slide, slide.Width / OverviewShrink, slide.Height / OverviewShrink);
			overviewSize = overview.Size;
			umPerPixelX = umPerPixelY = OverviewMicronsPerPixel;
			capID = container.ActiveCap < container.Caps.Length ? container.ActiveCap : -1;
			if (capID >= 0)
			{
				PointF c = container.Caps[capID];
				capStagePos = new RectangleF(c.X, c.Y, container.CapRadius, container.CapRadius);
			}
			return true;
		}
		public void GetSlideMicronPosition(int slideID, ref RectangleF slideRect)
		{
			slideRect = container.SlideRect(slideID);
		}

		/// <summary>Overview pixels of the slide border, the camera's field at the stage position and
		/// the active cap (centre X, Y and radius as Width, Height).</summary>
		public bool GetOverviewItems(ref int videoWidth, ref Rectangle slideBorder, ref Rectangle videoBox, ref Rectangle capLocation, ref int width)
		{
			RectangleF s = container.SlideRect(container.Slides[0].ID);
			Point s0 = StageToOverview(s.Left, s.Top), s1 = StageToOverview(s.Right, s.Bottom);
			slideBorder = Rectangle.FromLTRB(s0.X, s0.Y, s1.X, s1.Y);
			float w = CameraWidth * CameraScale(), h = CameraHeight * CameraScale();
			Point v0 = StageToOverview(hardware.StageX - w / 2, hardware.StageY - h / 2), v1 = StageToOverview(hardware.StageX + w / 2, hardware.StageY + h / 2);
			videoBox = Rectangle.FromLTRB(v0.X, v0.Y, v1.X, v1.Y);
			videoWidth = videoBox.Width;
			if (container.ActiveCap < container.Caps.Length)
			{
				PointF c = container.Caps[container.ActiveCap];
				int r = (int)Math.Round(container.CapRadius / OverviewMicronsPerPixel);
				capLocation = new Rectangle(StageToOverview(c.X, c.Y), new Size(r, r));
			}
			width = 1;
			return true;
		}

		/// <summary>Turns an overview selection (two corner pixels, any order) into stage corners,
		/// clipped to the slide, and a grid of camera fields of the current objective that covers it.
		/// False when the selection leaves no area on the slide.</summary>
		public bool GetSelectedAreaInfo(int slideID, Point startPx, Point endPx, ref PointF scanP0, ref PointF scanP1, bool flag, ref int cols, ref int rows, ref float deltaX, ref float deltaY)
		{
			PointF a = OverviewToStage(startPx), b = OverviewToStage(endPx);
			RectangleF area = RectangleF.FromLTRB(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Max(a.X, b.X), Math.Max(a.Y, b.Y));
			area.Intersect(container.SlideRect(slideID));
			if (area.Width <= 0 || area.Height <= 0) return false;
			deltaX = CameraWidth * CameraScale();
			deltaY = CameraHeight * CameraScale();
			cols = (int)Math.Ceiling(area.Width / deltaX);
			rows = (int)Math.Ceiling(area.Height / deltaY);
			scanP0 = area.Location;
			scanP1 = new PointF(area.Right, area.Bottom);
			return true;
		}
	}
}
