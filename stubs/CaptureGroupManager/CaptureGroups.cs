// Stand-in for the main program's CaptureGroupManager (api.captureGroup): four capture groups
// (A-D) and the AutoScan group, each holding drawing items in stage microns, with selection,
// hit tests and the laser cut and capture points of the selected items.
using System;
using System.Collections;
using System.Drawing;
using CommonTypesParms;
using DrawingItems;

namespace CaptureGroupManager
{
	public class CutCaptureSettings
	{
		public float DashedCutLength = 40;
		public float DashedSkipLength = 8;
		public float IRSpotRadius = 7.5f;
		public double IRSpotOuterRadius = 15;
		public int IRPower = 70;
		public int IRDuration = 2500;
	}

	public class CaptureGroups
	{
		public const int UserGroups = 4;
		public ArrayList[] Groups = { new ArrayList(), new ArrayList(), new ArrayList(), new ArrayList(), new ArrayList() };
		public int ActiveCaptureGroupIndex { get; set; }
		public int AutoScanCaptureGroupIndex { get { return UserGroups; } }
		public CutCaptureSettings cutCaptureSettings = new CutCaptureSettings();
		public float pixelFilterMinimum = 2;
		public float EraserSize = 20;
		public Color HighlightColor = Color.Cyan;
		/// <summary>How close (microns) a point must be to an outline or spot to hit it.</summary>
		public float NearDistance = 10;
		private static readonly Color[] outer = { Color.Red, Color.Lime, Color.Blue, Color.Magenta, Color.Orange };
		private static readonly Color[] inner = { Color.DarkRed, Color.DarkGreen, Color.DarkBlue, Color.DarkMagenta, Color.DarkOrange };

		public int GetActiveCaptureGroup() { return ActiveCaptureGroupIndex; }
		public void GetLineColors(int group, ref Color cutColor, ref Color lcmColor) { cutColor = outer[group]; lcmColor = inner[group]; }
		public int NumberItems(int group) { return Groups[group].Count; }
		public DrawingItem GetDrawingItem(int group, int index) { return (DrawingItem)Groups[group][index]; }

		public DrawingItem FindDrawingItemNearPoint(int group, PointF p)
		{
			foreach (DrawingItem di in Groups[group])
				if (di.Primitive.Contains(p) || di.Primitive.DistanceToOutline(p) <= NearDistance) return di;
			return null;
		}
		/// <summary>Index, within its item, of the laser spot under the point; -1 when none.</summary>
		public int FindLaserSpotIndexNearPoint(int group, PointF p)
		{
			DrawingItem item;
			return FindLaserSpotNearPoint(group, p, out item);
		}
		/// <summary>As FindLaserSpotIndexNearPoint, also giving the item that holds the spot.</summary>
		public int FindLaserSpotNearPoint(int group, PointF p, out DrawingItem item)
		{
			foreach (DrawingItem di in Groups[group])
				for (int i = 0; i < di.LaserSpots.Count; i++)
				{
					DrawingPrimitive s = (DrawingPrimitive)di.LaserSpots[i];
					if (DrawingPrimitive.Distance(s.CenterPoint, p) <= Math.Max(s.Radius, NearDistance)) { item = di; return i; }
				}
			item = null;
			return -1;
		}

		public void AddItem(int group, DrawingItem di) { Groups[group].Add(di); }
		public void DeleteAllItemsInGroup(int group) { Groups[group].Clear(); }
		/// <summary>Deletes one item, all items of a group (item -1) or of every user group (-1, -1).</summary>
		public void DeleteItems(int group, int item)
		{
			for (int g = 0; g < UserGroups; g++)
			{
				if (group >= 0 && g != group) continue;
				if (item < 0) Groups[g].Clear(); else Groups[g].RemoveAt(item);
			}
		}
		/// <summary>Selects one item, or all of the group (item -1).</summary>
		public void SelectItems(int group, int item)
		{
			for (int i = 0; i < Groups[group].Count; i++)
				if (item < 0 || i == item) ((DrawingItem)Groups[group][i]).Selected = true;
		}
		/// <summary>Selects exactly the listed items of the group.</summary>
		public void SelectItemsInGroup(int group, int[] items, bool select)
		{
			for (int i = 0; i < Groups[group].Count; i++)
				((DrawingItem)Groups[group][i]).Selected = (Array.IndexOf(items, i) >= 0) == select;
		}
		public void DeselectAll()
		{
			foreach (ArrayList g in Groups) foreach (DrawingItem di in g) di.Selected = false;
		}

		/// <summary>Outline points of the group's selected items as (p + offset) * scale; LaserOn
		/// is false on each outline's first point.</summary>
		public void GetSelectedDrawingItemPoints(int group, float a, float b, ref ArrayList points, ref string msg, float scale, float offsetX, float offsetY, bool flag)
		{
			points = new ArrayList();
			foreach (DrawingItem di in Groups[group])
			{
				if (!di.Selected) continue;
				bool first = true;
				ArrayList outline = di.Primitive.Outline();
				if (outline.Count > 2 && di.Primitive.Type != drawingPrimitiveTypes.LINE) outline.Add(outline[0]);
				foreach (PointF p in outline)
				{
					points.Add(new MicronPoint((p.X + offsetX) * scale, (p.Y + offsetY) * scale, !first));
					first = false;
				}
			}
		}

		/// <summary>Copies a polygon into the active group; a region copied before is not added twice.</summary>
		public bool AddDrawingItem(drawingPrimitiveTypes type, float scale, bool lcmOnly, bool alreadyCopied, PointF start, PointF end, ArrayList outline, ArrayList spots)
		{
			if (outline.Count == 0) return false;
			int g = ActiveCaptureGroupIndex;
			DrawingItem di = new DrawingItem(type, (PointF)outline[0], (PointF)outline[0], outer[g], inner[g], inner[g], inner[g], pixelFilterMinimum * scale);
			for (int i = 1; i < outline.Count; i++) di.Primitive.AddPoint((PointF)outline[i]);
			di.Primitive.StartBoundary = start; di.Primitive.EndBoundary = end;
			foreach (PointF s in spots) di.AddLaserSpot(s, cutCaptureSettings.IRSpotRadius);
			di.LCMOnlyItem = lcmOnly;
			di.CalcCaptureArea();
			if (alreadyCopied)
				foreach (DrawingItem old in Groups[g])
					if (old.Primitive.Points.Count == di.Primitive.Points.Count && (PointF)old.Primitive.Points[0] == (PointF)di.Primitive.Points[0]) return false;
			Groups[g].Add(di);
			return true;
		}
		public void AddAutoScanDrawingItem(DrawingItem di, ref int itemID, ref string err)
		{
			Groups[AutoScanCaptureGroupIndex].Add(di);
			itemID = Groups[AutoScanCaptureGroupIndex].Count - 1;
			err = "";
		}
		/// <summary>Adds the given number of IR tacking spots, evenly spaced along the item's outline.</summary>
		public void AddTackingSpots(int group, int itemID, float count)
		{
			DrawingItem di = GetDrawingItem(group, itemID);
			int n = Math.Max(1, (int)Math.Ceiling(count));
			ArrayList pts = di.Primitive.Points;
			for (int i = 0; i < n; i++) di.AddLaserSpot((PointF)pts[i * pts.Count / n], cutCaptureSettings.IRSpotRadius);
		}

		/// <summary>UV cut path of the selected items: dashes of cutLength with skipLength gaps
		/// (a full outline in RASTER mode), as MicronPoints, LaserOn false at each dash start.</summary>
		public bool GetCuttingPoints(int group, float x0, float y0, float x1, float y1, float cutLength, float skipLength,
			ref ArrayList points, ref string err, float scale, float offsetX, float offsetY, lcmCutMode mode)
		{
			points = new ArrayList();
			foreach (DrawingItem di in Groups[group])
			{
				if (!di.Selected || di.LCMOnlyItem) continue;
				ArrayList o = di.Primitive.Outline();
				if (o.Count < 2) continue;
				o.Add(o[0]);
				float along = 0;
				bool on = false;
				for (int i = 1; i < o.Count; i++)
				{
					PointF a = (PointF)o[i - 1], b = (PointF)o[i];
					float len = DrawingPrimitive.Distance(a, b);
					for (float t = 0; t < len; t += 1f)
					{
						bool cut = mode == lcmCutMode.RASTER || (along % (cutLength + skipLength)) < cutLength;
						if (cut) points.Add(new MicronPoint((a.X + (b.X - a.X) * t / len + offsetX) * scale, (a.Y + (b.Y - a.Y) * t / len + offsetY) * scale, on));
						on = cut;
						along += 1f;
					}
				}
			}
			err = points.Count == 0 ? "No items selected for cutting." : "";
			return points.Count > 0;
		}
		/// <summary>IR capture points: the laser spots of the selected items.</summary>
		public bool GetCapturingPoints(int group, float x0, float y0, float x1, float y1, ref ArrayList points, ref string err, lcmCutMode mode)
		{
			points = new ArrayList();
			foreach (DrawingItem di in Groups[group])
				if (di.Selected)
					foreach (DrawingPrimitive s in di.LaserSpots) points.Add(s.CenterPoint);
			err = points.Count == 0 ? "No capture spots in the selected items." : "";
			return points.Count > 0;
		}
	}
}
