// Stand-in for the main program's P3Controls.MagSlider: a vertical slider with one stop per
// installed objective (labels from SetLabels, lowest at the bottom). Dragging the thumb between
// two stops raises ChangeZoom with the digital zoom in percent; releasing it nearer another
// stop, or clicking a label, raises ChangeLens with that stop (1-based).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace P3Controls
{
	public class MagSlider : Control
	{
		public delegate void ChangeZoomEventHandler(int zoom);
		public delegate void ChangeLensEventHandler(int lens);
		public event ChangeZoomEventHandler ChangeZoom;
		public event ChangeLensEventHandler ChangeLens;

		public Image BackgroundBitmap { get; set; }
		public int BorderWidth { get; set; }
		public Image ButtonBitmap { get; set; }
		public Color ButtonColor { get; set; }
		public int ButtonCorner { get; set; }
		public Size ButtonKeyhole { get; set; }
		public Size ButtonSize { get; set; }
		public int ButtonTransparency { get; set; }
		public Color HighlightColor { get; set; }
		public bool InUse { get; set; }
		public Color LabelColor { get; set; }
		public Font LabelFont { get; set; }

		private string[] labels = new string[0];
		private int[] zoomSteps = { 200, 200, 200, 200, 200, 200 };
		private int curLens = 1;
		private float position;   // 0 = first stop, in stops
		private bool dragging;

		public MagSlider()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			LabelFont = Font;
			LabelColor = Color.Black;
			ButtonColor = Color.RosyBrown;
		}

		public int StopCount { get { return labels.Length; } }

		public void SetLabels(string l1, string l2, string l3, string l4, string l5, string l6)
		{
			labels = Array.FindAll(new[] { l1, l2, l3, l4, l5, l6 }, s => !string.IsNullOrEmpty(s));
			Invalidate();
		}
		public void SetZoomSteps(int s1, int s2, int s3, int s4, int s5, int s6)
		{
			zoomSteps = new[] { s1, s2, s3, s4, s5, s6 };
		}
		public int get_CurLens(bool b) { return curLens; }
		public void set_CurLens(bool b, int lens)
		{
			curLens = Math.Max(1, Math.Min(Math.Max(1, StopCount), lens));
			position = curLens - 1;
			Invalidate();
		}

		private float Spacing { get { return StopCount > 1 ? (Height - 30f) / (StopCount - 1) : 0; } }
		private float YOf(float pos) { return Height - 15 - pos * Spacing; }
		private float PosOf(int y)
		{
			if (StopCount < 2) return 0;
			return Math.Max(0, Math.Min(StopCount - 1, (Height - 15 - y) / Spacing));
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button != MouseButtons.Left || StopCount == 0) return;
			if (Math.Abs(e.Y - YOf(position)) <= 12) dragging = true;
			else MoveTo((int)Math.Round(PosOf(e.Y)) + 1);
		}
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (!dragging) return;
			position = PosOf(e.Y);
			int stop = (int)Math.Floor(position);
			if (stop == curLens - 1 && stop < StopCount - 1 && ChangeZoom != null)
				ChangeZoom((int)(100 + (position - stop) * (zoomSteps[stop] - 100)));
			Invalidate();
		}
		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (dragging)
			{
				dragging = false;
				int stop = (int)Math.Round(position);
				if (stop != curLens - 1) MoveTo(stop + 1);
				else if (position < stop) position = stop;
				Invalidate();
			}
			base.OnMouseUp(e);
		}
		/// <summary>Snaps to a stop and reports the objective change.</summary>
		private void MoveTo(int lens)
		{
			set_CurLens(true, lens);
			if (ChangeLens != null) ChangeLens(curLens);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.Clear(BackColor);
			if (BackgroundBitmap != null) g.DrawImage(BackgroundBitmap, ClientRectangle);
			using (Pen track = new Pen(Color.Gray, 3)) g.DrawLine(track, 20, 15, 20, Height - 15);
			using (Brush lb = new SolidBrush(LabelColor))
				for (int i = 0; i < StopCount; i++)
					g.DrawString(labels[i], LabelFont, lb, 34, YOf(i) - LabelFont.Height / 2f);
			using (Brush b = new SolidBrush(InUse ? HighlightColor : ButtonColor))
				g.FillRectangle(b, 6, YOf(position) - 6, 28, 12);
		}
	}
}
