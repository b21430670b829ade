// Stand-in for the main program's DrawingItemGraphics.DIGraphics: turns mouse actions of the
// drawing tools on a static image into capture-group items and draws the items back.
// A pixel (x, y) of the image is the stage point (x*imagescale + imagex, y*imagescale + imagey).
using System;
using System.Collections;
using System.Drawing;
using CaptureGroupManager;
using CommonTypesParms;
using DrawingItems;
using P3API;

namespace DrawingItemGraphics
{
	public class DIGraphics
	{
		private readonly P3api api;
		public bool staticImage;
		/// <summary>Stage point of the top-left pixel, microns per pixel, image size in pixels.</summary>
		public float imagex, imagey, imagescale, boxx, boxy;
		private Point lastPoint;
		private PointF downPoint;
		private readonly ArrayList stroke = new ArrayList();

		public DIGraphics(P3api api) { this.api = api; }
		private CaptureGroups Groups { get { return api.captureGroup; } }

		/// <summary>A pixel, kept within the width x height image, as stage microns.</summary>
		private PointF ToMicrons(int x, int y, int width, int height)
		{
			x = Math.Max(0, Math.Min(width - 1, x));
			y = Math.Max(0, Math.Min(height - 1, y));
			return new PointF(x * imagescale + imagex, y * imagescale + imagey);
		}
		private static PointF ToPixels(PointF p, float scale, float ox, float oy) { return new PointF((p.X - ox) / scale, (p.Y - oy) / scale); }

		private DrawingItem NewItem(int group, drawingPrimitiveTypes type, PointF start, PointF end, bool lcmOnly)
		{
			Color cut = Color.Red, lcm = Color.Red;
			Groups.GetLineColors(group, ref cut, ref lcm);
			DrawingItem di = new DrawingItem(type, start, end, cut, lcm, lcm, lcm, Groups.pixelFilterMinimum * imagescale);
			di.LCMOnlyItem = lcmOnly;
			return di;
		}
		private bool LcmDrawing() { return api.LcmOnly || api.GetActiveSlidesType() == materialType.OPAQUENOCELL; }

		public void ProcessMouseDown(Graphics g, int x, int y, int button, drawingTool tool, float zoom, int width, int height)
		{
			PointF p = ToMicrons(x, y, width, height);
			downPoint = p;
			stroke.Clear();
			stroke.Add(p);
			int ag = Groups.GetActiveCaptureGroup();
			float r = Groups.cutCaptureSettings.IRSpotRadius;
			switch (tool)
			{
				case drawingTool.PANTOOL:
					string err = "";
					api.hardware.MoveStage(stageMoveType.XYPrecise, p.X, p.Y, null, ref err, false, false);
					break;
				case drawingTool.LASERSPOT:
					// A spot inside an item of the active group joins that item; elsewhere it is an item of its own.
					DrawingItem owner = null;
					foreach (DrawingItem di in Groups.Groups[ag]) if (owner == null && di.Primitive.Contains(p)) owner = di;
					if (owner == null) Groups.AddItem(ag, owner = NewItem(ag, drawingPrimitiveTypes.SPOT, p, new PointF(p.X + r, p.Y), true));
					owner.AddLaserSpot(p, r);
					owner.CalcCaptureArea();
					DrawItem(g, owner, imagescale, imagex, imagey);
					break;
				case drawingTool.ERASER:
					Erase(x, y, width, height);
					break;
			}
		}

		public void ProcessMouseMove(Graphics g, int x, int y, int button, bool ctrl, drawingTool tool, float zoom, int width, int height)
		{
			PointF p = ToMicrons(x, y, width, height);
			if ((tool == drawingTool.FREEHAND || tool == drawingTool.CUTARROW) && stroke.Count > 0)
			{
				PointF last = (PointF)stroke[stroke.Count - 1];
				if (DrawingPrimitive.Distance(last, p) < Groups.pixelFilterMinimum * imagescale) return;
				stroke.Add(p);
				if (g == null) return;
				Color cut = Color.Red, lcm = Color.Red;
				Groups.GetLineColors(Groups.GetActiveCaptureGroup(), ref cut, ref lcm);
				using (Pen pen = new Pen(tool == drawingTool.CUTARROW || LcmDrawing() ? lcm : cut))
					g.DrawLine(pen, ToPixels(last, imagescale, imagex, imagey), ToPixels(p, imagescale, imagex, imagey));
			}
			else if (tool == drawingTool.ERASER)
				Erase(x, y, width, height);
		}

		public void ProcessMouseUp(Graphics g, int x, int y, bool ctrl, drawingTool tool, float zoom, int width, int height)
		{
			PointF p = ToMicrons(x, y, width, height);
			int ag = Groups.GetActiveCaptureGroup();
			float dx = p.X - downPoint.X, dy = p.Y - downPoint.Y;
			if (tool == drawingTool.FREEHAND || tool == drawingTool.CUTARROW)
			{
				if (stroke.Count == 0 || (PointF)stroke[stroke.Count - 1] != p) stroke.Add(p);
				bool line = tool == drawingTool.CUTARROW;
				if (stroke.Count >= (line ? 2 : 3))
				{
					DrawingItem di = NewItem(ag, line ? drawingPrimitiveTypes.LINE : drawingPrimitiveTypes.FREEHAND, (PointF)stroke[0], (PointF)stroke[0], line || LcmDrawing());
					for (int i = 1; i < stroke.Count; i++) di.Primitive.AddPoint((PointF)stroke[i]);
					if (line) AddSpotsAlong(di, Groups.cutCaptureSettings.IRSpotRadius);
					di.Primitive.CalcCutArea();
					Groups.AddItem(ag, di);
					DrawItem(g, di, imagescale, imagex, imagey);
				}
			}
			else if (tool == drawingTool.CIRCLE)
			{
				// As the preview: a circle in the square of the larger drag distance from the start corner.
				float d = Math.Max(Math.Abs(dx), Math.Abs(dy));
				PointF c = new PointF(downPoint.X + (dx > 0 ? 1 : -1) * d / 2, downPoint.Y + (dy > 0 ? 1 : -1) * d / 2);
				if (d > 0)
				{
					DrawingItem di = NewItem(ag, drawingPrimitiveTypes.CIRCLE, c, new PointF(c.X + d / 2, c.Y), LcmDrawing());
					di.Primitive.CalcCutArea();
					Groups.AddItem(ag, di);
					DrawItem(g, di, imagescale, imagex, imagey);
				}
			}
			else if (tool == drawingTool.MOVE)
			{
				foreach (DrawingItem di in Selected()) di.Move(dx, dy);
			}
			else if (tool == drawingTool.RULER)
			{
				float dist = DrawingPrimitive.Distance(downPoint, p);
				api.UpdateStatusBar(string.Format("Distance: {0:0.0} um", dist), null, null, null);
				if (g != null)
					using (Pen pen = new Pen(Color.Yellow))
						g.DrawLine(pen, ToPixels(downPoint, imagescale, imagex, imagey), ToPixels(p, imagescale, imagex, imagey));
			}
			stroke.Clear();
		}

		/// <summary>IR spots one spot diameter apart along a capture line.</summary>
		private static void AddSpotsAlong(DrawingItem di, float r)
		{
			ArrayList pts = di.Primitive.Points;
			float along = 0;
			for (int i = 1; i < pts.Count; i++)
			{
				PointF a = (PointF)pts[i - 1], b = (PointF)pts[i];
				float len = DrawingPrimitive.Distance(a, b);
				for (; along <= len; along += 2 * r)
					di.AddLaserSpot(new PointF(a.X + (b.X - a.X) * along / Math.Max(len, 1e-6f), a.Y + (b.Y - a.Y) * along / Math.Max(len, 1e-6f)), r);
				along -= len;
			}
			di.CalcCaptureArea();
		}

		/// <summary>Removes outline points and spots whose pixels lie in the eraser square
		/// [x - size/2, x + size - size/2) of each axis; items left without an outline go.</summary>
		private void Erase(int x, int y, int width, int height)
		{
			x = Math.Max(0, Math.Min(width - 1, x));
			y = Math.Max(0, Math.Min(height - 1, y));
			int lo = (int)Groups.EraserSize / 2, up = (int)Groups.EraserSize - lo;
			Predicate<PointF> inside = delegate(PointF m)
			{
				PointF q = ToPixels(m, imagescale, imagex, imagey);
				return q.X >= x - lo && q.X < x + up && q.Y >= y - lo && q.Y < y + up;
			};
			for (int k = 0; k < CaptureGroups.UserGroups; k++)
				for (int i = Groups.Groups[k].Count - 1; i >= 0; i--)
				{
					DrawingItem di = Groups.GetDrawingItem(k, i);
					for (int s = di.LaserSpots.Count - 1; s >= 0; s--)
						if (inside(((DrawingPrimitive)di.LaserSpots[s]).CenterPoint)) di.LaserSpots.RemoveAt(s);
					di.CalcCaptureArea();
					ArrayList kept = new ArrayList();
					foreach (PointF m in di.Primitive.Points) if (!inside(m)) kept.Add(m);
					bool outline = di.Primitive.Type != drawingPrimitiveTypes.CIRCLE && di.Primitive.Type != drawingPrimitiveTypes.SPOT;
					if (outline) di.Primitive.SetPoints(kept);
					if (kept.Count == 0 || (di.Primitive.Type == drawingPrimitiveTypes.SPOT && di.LaserSpots.Count == 0)
						|| (outline && kept.Count < 2))
						Groups.Groups[k].RemoveAt(i);
				}
		}

		private ArrayList Selected()
		{
			ArrayList list = new ArrayList();
			for (int k = 0; k < CaptureGroups.UserGroups; k++)
				foreach (DrawingItem di in Groups.Groups[k]) if (di.Selected) list.Add(di);
			return list;
		}

		/// <summary>Selects one item (deselecting the others unless additive); group -1 selects
		/// none. The items are redrawn within the width x height image.</summary>
		public void DeselectAndSelectItems(Graphics g, int group, int itemIndex, float zoom, int width, int height, bool additive)
		{
			if (!additive) Groups.DeselectAll();
			if (group >= 0 && itemIndex >= 0 && itemIndex < Groups.NumberItems(group)) Groups.GetDrawingItem(group, itemIndex).Selected = true;
			if (g == null || imagescale <= 0) return;
			g.SetClip(new Rectangle(0, 0, width, height));
			DrawItemsOnStatic(g, imagescale, imagex, imagey, width * imagescale, height * imagescale);
			g.ResetClip();
		}

		public void SetLastPoint(Point pixelPoint) { lastPoint = pixelPoint; }

		/// <summary>Applies a context-menu or key operation at a pixel of the image.</summary>
		public void FindDrawingItemNearLastPoint(contextOperation op, Point pixelPoint, drawingTool tool)
		{
			lastPoint = pixelPoint;
			PointF p = ToMicrons(pixelPoint.X, pixelPoint.Y, (int)boxx, (int)boxy);
			DrawingItem hit = null;
			for (int k = 0; k < CaptureGroups.UserGroups && hit == null; k++) hit = Groups.FindDrawingItemNearPoint(k, p);
			ArrayList sel = Selected();
			if (hit != null && !sel.Contains(hit)) sel.Add(hit);
			int via = 0;
			string err = "";
			switch (op)
			{
				case contextOperation.NO_CONTEXT_OPERATION:
					// A press on a selected item starts moving the selection.
					if (hit != null && hit.Selected) api.SetDrawingTool(drawingTool.MOVE);
					break;
				case contextOperation.PASTE_ITEMS:
					Paste(p);
					break;
				case contextOperation.ADD_TO_ATTACH:
					for (int k = 0; k < CaptureGroups.UserGroups; k++)
						foreach (DrawingItem di in Groups.Groups[k])
							if (di.Selected) { if (!api.CaptureItems(k, false, 0, 0, 0, 0, false, ref via, ref err)) api.UpdateStatusBarLog(err); break; }
					break;
				case contextOperation.ADD_TO_CUT:
					ArrayList all = new ArrayList(), pts = null;
					CutCaptureSettings cs = Groups.cutCaptureSettings;
					for (int k = 0; k < CaptureGroups.UserGroups; k++)
						if (Groups.GetCuttingPoints(k, 0, 0, 0, 0, cs.DashedCutLength, cs.DashedSkipLength, ref pts, ref err, 1, 0, 0, api.CutCaptureMode)) all.AddRange(pts);
					if (!api.CutItems(all, false, ref via, ref err, false, false)) api.UpdateStatusBarLog(err);
					break;
				case contextOperation.DELETE_ITEM:
					foreach (ArrayList grp in Groups.Groups) foreach (DrawingItem di in sel) grp.Remove(di);
					break;
				case contextOperation.DELETE_ALL_SPOT_FROM_OBJECT:
					foreach (DrawingItem di in sel) { di.LaserSpots.Clear(); di.CalcCaptureArea(); }
					foreach (ArrayList grp in Groups.Groups)
						for (int i = grp.Count - 1; i >= 0; i--) if (((DrawingItem)grp[i]).Primitive.Type == drawingPrimitiveTypes.SPOT && ((DrawingItem)grp[i]).LaserSpots.Count == 0) grp.RemoveAt(i);
					break;
				case contextOperation.CHANGE_LASER_ON:
					bool lcm = hit == null || !hit.LCMOnlyItem;
					foreach (DrawingItem di in sel) di.LCMOnlyItem = lcm;
					break;
				case contextOperation.DELETE_SPOT_FROM_OBJECT:
					for (int k = 0; k < CaptureGroups.UserGroups; k++)
					{
						DrawingItem di;
						int i = Groups.FindLaserSpotNearPoint(k, p, out di);
						if (i < 0) continue;
						di.LaserSpots.RemoveAt(i);
						di.CalcCaptureArea();
						if (di.Primitive.Type == drawingPrimitiveTypes.SPOT && di.LaserSpots.Count == 0) Groups.Groups[k].Remove(di);
						return;
					}
					break;
			}
		}

		/// <summary>Copies of the selected items, centred on the point, into the active group; the copies become the selection.</summary>
		private void Paste(PointF p)
		{
			ArrayList sel = Selected();
			if (sel.Count == 0) return;
			RectangleF box = RectangleF.Empty;
			foreach (DrawingItem di in sel)
			{
				RectangleF b = RectangleF.FromLTRB(di.Primitive.StartBoundary.X, di.Primitive.StartBoundary.Y, di.Primitive.EndBoundary.X, di.Primitive.EndBoundary.Y);
				box = box.IsEmpty ? b : RectangleF.Union(box, b);
			}
			int ag = Groups.GetActiveCaptureGroup();
			Groups.DeselectAll();
			foreach (DrawingItem di in sel)
			{
				DrawingItem copy = di.Copy();
				copy.Move(p.X - (box.Left + box.Right) / 2, p.Y - (box.Top + box.Bottom) / 2);
				Groups.GetLineColors(ag, ref copy.CutColor, ref copy.LcmColor);
				copy.Selected = true;
				Groups.AddItem(ag, copy);
			}
		}

		/// <summary>Moves the selected items (or the one at the last point) into a group, in its colours.</summary>
		public void MoveObjectToCaptureGroup(Graphics g, int group, float zoom, int width, int height)
		{
			ArrayList sel = Selected();
			if (sel.Count == 0)
			{
				PointF p = ToMicrons(lastPoint.X, lastPoint.Y, width, height);
				for (int k = 0; k < CaptureGroups.UserGroups && sel.Count == 0; k++)
				{
					DrawingItem hit = Groups.FindDrawingItemNearPoint(k, p);
					if (hit != null) sel.Add(hit);
				}
			}
			foreach (DrawingItem di in sel)
			{
				foreach (ArrayList grp in Groups.Groups) grp.Remove(di);
				Groups.GetLineColors(group, ref di.CutColor, ref di.LcmColor);
				di.SpotColor = di.SpotOuterColor = di.LcmColor;
				Groups.AddItem(group, di);
			}
		}

		/// <summary>Draws the items of groups A-D that lie in the micron rectangle, at scale
		/// microns per pixel from the origin; selected items thick.</summary>
		public void DrawItemsOnStatic(Graphics g, float scale, float originX, float originY, float widthMicrons, float heightMicrons)
		{
			if (scale <= 0) return;
			RectangleF view = new RectangleF(originX, originY, widthMicrons, heightMicrons);
			for (int k = 0; k < CaptureGroups.UserGroups; k++)
				foreach (DrawingItem di in Groups.Groups[k])
				{
					DrawingPrimitive pr = di.Primitive;
					RectangleF b = RectangleF.FromLTRB(pr.StartBoundary.X, pr.StartBoundary.Y, pr.EndBoundary.X, pr.EndBoundary.Y);
					b.Inflate(Groups.cutCaptureSettings.IRSpotRadius, Groups.cutCaptureSettings.IRSpotRadius);
					if (view.IntersectsWith(b)) DrawItem(g, di, scale, originX, originY);
				}
		}
		private void DrawItem(Graphics g, DrawingItem di, float scale, float originX, float originY)
		{
			if (g == null || scale <= 0) return;
			DrawingPrimitive pr = di.Primitive;
			using (Pen pen = new Pen(di.LCMOnlyItem ? di.LcmColor : di.CutColor, di.Selected ? 3 : 1))
			{
				if (pr.Type == drawingPrimitiveTypes.CIRCLE)
				{
					PointF c = ToPixels(pr.CenterPoint, scale, originX, originY);
					float r = pr.Radius / scale;
					g.DrawEllipse(pen, c.X - r, c.Y - r, 2 * r, 2 * r);
				}
				else if (pr.Type != drawingPrimitiveTypes.SPOT && pr.Points.Count > 1)
				{
					PointF[] pts = new PointF[pr.Points.Count];
					for (int i = 0; i < pts.Length; i++) pts[i] = ToPixels((PointF)pr.Points[i], scale, originX, originY);
					if (pr.Type == drawingPrimitiveTypes.LINE) g.DrawLines(pen, pts); else g.DrawPolygon(pen, pts);
				}
			}
			using (SolidBrush fill = new SolidBrush(di.SpotColor))
			using (Pen ring = new Pen(di.SpotOuterColor))
				foreach (DrawingPrimitive s in di.LaserSpots)
				{
					PointF c = ToPixels(s.CenterPoint, scale, originX, originY);
					float r = Math.Max(1, s.Radius / scale);
					g.FillEllipse(fill, c.X - r, c.Y - r, 2 * r, 2 * r);
					g.DrawEllipse(ring, c.X - r, c.Y - r, 2 * r, 2 * r);
				}
		}

		/// <summary>A scale bar of a round length (1, 2 or 5 times a power of ten microns, about a
		/// fifth of the image width) in the lower right corner, with its length written above.</summary>
		public void DrawScale1(Graphics g, Color c)
		{
			if (imagescale <= 0 || boxx <= 0) return;
			float target = boxx * imagescale / 5;
			float len = (float)Math.Pow(10, Math.Floor(Math.Log10(target)));
			if (len * 5 <= target) len *= 5; else if (len * 2 <= target) len *= 2;
			float x1 = boxx - 20, x0 = x1 - len / imagescale, y = boxy - 20;
			using (Pen pen = new Pen(c, 3))
			{
				g.DrawLine(pen, x0, y, x1, y);
				g.DrawLine(pen, x0, y - 6, x0, y + 6);
				g.DrawLine(pen, x1, y - 6, x1, y + 6);
			}
			using (Font f = new Font(FontFamily.GenericSansSerif, 10))
			using (SolidBrush b = new SolidBrush(c))
				g.DrawString(len + " um", f, b, x0, y - 24);
		}
	}
}
