// Stand-in for the main program's DrawingItems assembly: the drawing items of the capture
// groups, kept in stage microns (outline, circle, capture line and IR laser spots).
using System;
using System.Collections;
using System.Drawing;
using CommonTypesParms;

namespace DrawingItems
{
	public enum DashedLineType { Full = 0, Dashed = 1 }

	/// <summary>An outline point in microns (or pixels once transformed); LaserOn false starts a new outline.</summary>
	public class MicronPoint
	{
		public float X, Y;
		public bool LaserOn;
		public MicronPoint(float x, float y, bool laserOn) { X = x; Y = y; LaserOn = laserOn; }
	}

	/// <summary>The geometry of an item, or of one laser spot.</summary>
	public class DrawingPrimitive
	{
		public drawingPrimitiveTypes Type;
		public ArrayList Points = new ArrayList();
		public PointF StartBoundary, EndBoundary;
		public float Radius;
		public float Area;

		public DrawingPrimitive(drawingPrimitiveTypes type, PointF start, PointF end)
		{
			Type = type;
			if (type == drawingPrimitiveTypes.CIRCLE || type == drawingPrimitiveTypes.SPOT)
			{
				Points.Add(start);
				Radius = Distance(start, end);
				StartBoundary = new PointF(start.X - Radius, start.Y - Radius);
				EndBoundary = new PointF(start.X + Radius, start.Y + Radius);
			}
			else
			{
				Points.Add(start);
				StartBoundary = start;
				EndBoundary = start;
			}
		}
		public static float Distance(PointF a, PointF b) { return (float)Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y)); }

		public void AddPoint(PointF p)
		{
			Points.Add(p);
			StartBoundary = new PointF(Math.Min(StartBoundary.X, p.X), Math.Min(StartBoundary.Y, p.Y));
			EndBoundary = new PointF(Math.Max(EndBoundary.X, p.X), Math.Max(EndBoundary.Y, p.Y));
		}
		public PointF CenterPoint
		{
			get
			{
				if (Type == drawingPrimitiveTypes.CIRCLE || Type == drawingPrimitiveTypes.SPOT) return (PointF)Points[0];
				return new PointF((StartBoundary.X + EndBoundary.X) / 2, (StartBoundary.Y + EndBoundary.Y) / 2);
			}
		}
		/// <summary>Area enclosed, square microns.</summary>
		public void CalcCutArea()
		{
			if (Type == drawingPrimitiveTypes.CIRCLE || Type == drawingPrimitiveTypes.SPOT) { Area = (float)(Math.PI * Radius * Radius); return; }
			double a = 0;
			for (int i = 0; i < Points.Count; i++)
			{
				PointF p = (PointF)Points[i], q = (PointF)Points[(i + 1) % Points.Count];
				a += p.X * q.Y - q.X * p.Y;
			}
			Area = (float)Math.Abs(a / 2);
		}
		/// <summary>Is the point inside the closed outline (or circle)?</summary>
		public bool Contains(PointF pt)
		{
			if (Type == drawingPrimitiveTypes.CIRCLE || Type == drawingPrimitiveTypes.SPOT) return Distance(pt, (PointF)Points[0]) <= Radius;
			if (Type == drawingPrimitiveTypes.LINE) return false;
			bool inside = false;
			for (int i = 0, j = Points.Count - 1; i < Points.Count; j = i++)
			{
				PointF a = (PointF)Points[i], b = (PointF)Points[j];
				if ((a.Y > pt.Y) != (b.Y > pt.Y) && pt.X < (b.X - a.X) * (pt.Y - a.Y) / (b.Y - a.Y) + a.X) inside = !inside;
			}
			return inside;
		}
		/// <summary>Shortest distance from the point to the outline.</summary>
		public float DistanceToOutline(PointF pt)
		{
			if (Type == drawingPrimitiveTypes.CIRCLE || Type == drawingPrimitiveTypes.SPOT) return Math.Abs(Distance(pt, (PointF)Points[0]) - Radius);
			float best = float.MaxValue;
			int n = Points.Count;
			for (int i = 0; i < n; i++)
			{
				PointF a = (PointF)Points[i];
				PointF b = (PointF)Points[(i + 1) % n];
				if (n == 1) b = a;
				if (i == n - 1 && Type == drawingPrimitiveTypes.LINE && n > 1) break;
				float dx = b.X - a.X, dy = b.Y - a.Y, len2 = dx * dx + dy * dy;
				float t = len2 == 0 ? 0 : Math.Max(0, Math.Min(1, ((pt.X - a.X) * dx + (pt.Y - a.Y) * dy) / len2));
				best = Math.Min(best, Distance(pt, new PointF(a.X + t * dx, a.Y + t * dy)));
			}
			return best;
		}
		/// <summary>The outline as points: a circle as a 36-gon, other types their points.</summary>
		public ArrayList Outline()
		{
			if (Type != drawingPrimitiveTypes.CIRCLE) return new ArrayList(Points);
			ArrayList o = new ArrayList();
			PointF c = (PointF)Points[0];
			for (int i = 0; i < 36; i++) o.Add(new PointF(c.X + Radius * (float)Math.Cos(i * Math.PI / 18), c.Y + Radius * (float)Math.Sin(i * Math.PI / 18)));
			return o;
		}
		/// <summary>Replaces the outline points and recomputes the bounds.</summary>
		public void SetPoints(ArrayList pts)
		{
			Points = new ArrayList();
			for (int i = 0; i < pts.Count; i++)
				if (i > 0) AddPoint((PointF)pts[i]);
				else { Points.Add(pts[0]); StartBoundary = EndBoundary = (PointF)pts[0]; }
		}
		public DrawingPrimitive Copy()
		{
			DrawingPrimitive c = (DrawingPrimitive)MemberwiseClone();
			c.Points = new ArrayList(Points);
			return c;
		}
		public void Move(float dx, float dy)
		{
			for (int i = 0; i < Points.Count; i++) { PointF p = (PointF)Points[i]; Points[i] = new PointF(p.X + dx, p.Y + dy); }
			StartBoundary = new PointF(StartBoundary.X + dx, StartBoundary.Y + dy);
			EndBoundary = new PointF(EndBoundary.X + dx, EndBoundary.Y + dy);
		}
	}

	/// <summary>A drawing item of a capture group.</summary>
	public class DrawingItem
	{
		public DrawingPrimitive Primitive;
		public ArrayList LaserSpots = new ArrayList();
		public Color CutColor, LcmColor, SpotColor, SpotOuterColor;
		public float FilterMinimum;
		public bool LCMOnlyItem;
		public bool Selected;
		public bool Cut, Captured;
		/// <summary>Area of the outline, square microns (after CalcCutArea).</summary>
		public float CutArea { get { return Primitive.Area; } }
		public float CaptureArea;
		public int SpotPower, SpotDuration;

		public DrawingItem(drawingPrimitiveTypes type, PointF start, PointF end, Color cut, Color lcm, Color spot, Color spotOuter, float filterMinimum)
		{
			Primitive = new DrawingPrimitive(type, start, end);
			CutColor = cut; LcmColor = lcm; SpotColor = spot; SpotOuterColor = spotOuter;
			FilterMinimum = filterMinimum;
		}

		public void AddLaserSpot(PointF centre, float radius)
		{
			LaserSpots.Add(new DrawingPrimitive(drawingPrimitiveTypes.SPOT, centre, new PointF(centre.X + radius, centre.Y)));
		}
		/// <summary>Fills the item's area with IR capture spots on a grid of one spot diameter.</summary>
		public void FillInLaserSpots(float radius, float outerRadius, Color spot, Color outer, int power, int duration, int lineType)
		{
			LaserSpots.Clear();
			SpotColor = spot; SpotOuterColor = outer; SpotPower = power; SpotDuration = duration;
			LCMOnlyItem = true;
			float step = Math.Max(1f, 2 * radius);
			for (float y = Primitive.StartBoundary.Y + radius; y <= Primitive.EndBoundary.Y; y += step)
				for (float x = Primitive.StartBoundary.X + radius; x <= Primitive.EndBoundary.X; x += step)
					if (Primitive.Contains(new PointF(x, y))) AddLaserSpot(new PointF(x, y), radius);
			if (LaserSpots.Count == 0) AddLaserSpot(Primitive.CenterPoint, radius);
		}
		public void CalcCaptureArea()
		{
			CaptureArea = 0;
			foreach (DrawingPrimitive s in LaserSpots) { s.CalcCutArea(); CaptureArea += s.Area; }
		}
		public DrawingItem Copy()
		{
			DrawingItem c = (DrawingItem)MemberwiseClone();
			c.Primitive = Primitive.Copy();
			c.LaserSpots = new ArrayList();
			foreach (DrawingPrimitive s in LaserSpots) c.LaserSpots.Add(s.Copy());
			return c;
		}
		public void Move(float dx, float dy)
		{
			Primitive.Move(dx, dy);
			foreach (DrawingPrimitive s in LaserSpots) s.Move(dx, dy);
		}
	}
}
