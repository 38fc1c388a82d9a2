using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace App.CaptureCrypto
{
	/// <summary>
	/// A row of arrow-shaped segments. Each entry in SegmentColors spans StepsPerColor consecutive
	/// segments, and SegmentStates marks which segments are filled.
	/// </summary>
	internal class ChevronProgress : Control
	{
		public List<Color> SegmentColors
		{
			get
			{
				return segmentColors;
			}
		}

		public List<bool> SegmentStates
		{
			get
			{
				return segmentStates;
			}
		}

		public Color InactiveColor
		{
			get
			{
				return inactiveColor;
			}
			set
			{
				inactiveColor = value;
			}
		}

		public Color OutlineColor
		{
			get
			{
				return outlineColor;
			}
			set
			{
				outlineColor = value;
			}
		}

		public Color PointerColor
		{
			get
			{
				return pointerColor;
			}
			set
			{
				pointerColor = value;
			}
		}

		public float ArrowAngle
		{
			get
			{
				return arrowAngle;
			}
			set
			{
				arrowAngle = value;
			}
		}

		public int SelectedIndex
		{
			get
			{
				return selectedIndex;
			}
			set
			{
				selectedIndex = value;
			}
		}

		public int Spacing
		{
			get
			{
				return spacing;
			}
			set
			{
				spacing = value;
			}
		}

		public int StepsPerColor
		{
			get
			{
				return stepsPerColor;
			}
			set
			{
				stepsPerColor = value;
			}
		}

		private readonly List<Color> segmentColors = new List<Color>();

		private readonly List<bool> segmentStates = new List<bool>();

		private Color inactiveColor = Color.Gray;

		private Color outlineColor = Color.DarkBlue;

		private Color pointerColor = Color.White;

		private float arrowAngle = 90f;

		private int selectedIndex = -1;

		private int spacing = 2;

		private int stepsPerColor = 5;

		public ChevronProgress()
		{
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
		}

		public void ResetStates()
		{
			// Resetting selects the first segment rather than restoring the initial -1, which
			// selects none.
			this.SelectedIndex = 0;
			for (int i = 0; i < this.SegmentStates.Count; i++)
			{
				this.SegmentStates[i] = false;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			ChevronProgress.SetHighQuality(e.Graphics);
			this.DrawSegments(e.Graphics);
		}

		protected void DrawSegments(Graphics g)
		{
			// For example, 3 colors × 5 steps gives 15 segments. An empty color list or zero steps
			// draws nothing.
			int segmentCount = this.SegmentColors.Count * this.StepsPerColor;
			if (segmentCount == 0)
			{
				return;
			}
			int margin = 2;
			// The tip is the horizontal run of an edge meeting the half-height at half of
			// ArrowAngle. For example, Height 24 at 90° gives 10 / tan 45° = 10. An angle of 0
			// makes it infinite, and the width check below then skips drawing.
			float tipLength = 0.5f * (base.Height - 2 * margin) / (float)Math.Tan(this.ArrowAngle / 2.0 * Math.PI / 180.0);
			float segmentWidth = (base.Width - 2f * margin - tipLength) / segmentCount;
			// Under 2 pixels per segment, nothing is drawn at all.
			if (segmentWidth < 2f)
			{
				return;
			}
			List<PointF> selectedPoints = new List<PointF>();
			for (int i = 0; i < segmentCount; i++)
			{
				// Indexes past the end of SegmentStates count as inactive, so that list may be
				// shorter than the segment count.
				Color fillColor = ((this.SegmentStates.Count <= i) || !this.SegmentStates[i]) ? this.InactiveColor : this.SegmentColors[i / this.StepsPerColor];
				Color lineColor = (i == this.SelectedIndex) ? this.PointerColor : this.OutlineColor;
				GraphicsPath path = new GraphicsPath();
				List<PointF> points = new List<PointF>
				{
					new PointF(margin + i * segmentWidth, margin),
					new PointF(margin + (i + 1f) * segmentWidth, margin),
					new PointF(margin + (i + 1f) * segmentWidth + tipLength, base.Height / 2f),
					new PointF(margin + (i + 1f) * segmentWidth, base.Height - margin),
					new PointF(margin + i * segmentWidth, base.Height - margin),
					new PointF(margin + i * segmentWidth + tipLength, base.Height / 2f)
				};
				// The selected outline is redrawn after the loop, because later segments' tips
				// overlap and would cover it.
				if (i == this.SelectedIndex)
				{
					selectedPoints = points;
				}
				path.AddPolygon(points.ToArray());
				SolidBrush brush = new SolidBrush(fillColor);
				Pen pen = new Pen(lineColor);
				g.FillPath(brush, path);
				g.DrawPath(pen, path);
				path.Dispose();
				brush.Dispose();
				pen.Dispose();
			}
			if (selectedPoints.Count > 0)
			{
				GraphicsPath pointerPath = new GraphicsPath();
				pointerPath.AddPolygon(selectedPoints.ToArray());
				Pen pointerPen = new Pen(this.PointerColor);
				g.DrawPath(pointerPen, pointerPath);
				pointerPath.Dispose();
				pointerPen.Dispose();
			}
		}

		private static void SetHighQuality(Graphics g)
		{
			g.SmoothingMode = SmoothingMode.HighQuality;
			g.InterpolationMode = InterpolationMode.HighQualityBilinear;
			g.CompositingQuality = CompositingQuality.HighQuality;
			g.PixelOffsetMode = PixelOffsetMode.HighQuality;
		}
	}
}
