/*
 * Shows progress as a right triangle growing from the bottom-left corner, filled in barColor over
 * a full triangle in backgroundColor, with Text drawn on top. SetValue accepts only values between
 * minimum and maximum, and each setter invalidates when it stores a value. When flat is false,
 * both triangles are passed through ImageExtensions.MirrorPoints and then shifted right by Width,
 * and the label box is shifted left instead of right.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
namespace App.CaptureCrypto
{
	internal class TriangleProgress : Control
	{
		private int minimum;
		private int maximum = 100;
		private int value;
		private Color barColor = Color.Orange;
		private Color backgroundColor = Color.Gray;
		private bool flat = true;
		
		public TriangleProgress()
		{
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			DrawTriangle(e.Graphics);
		}
		
		private void DrawTriangle(Graphics g)
		{
			// The full triangle has its right angle at the bottom-right, with the hypotenuse
			// rising from bottom-left to top-right.
			PointF[] outline = new PointF[]
			{
				new Point(0, Height),
				new Point(Width, Height),
				new Point(Width, 0)
			};
			if (!flat)
			{
				outline = ImageExtensions.TranslatePoints(ImageExtensions.MirrorPoints(outline, new PointF(0f, 0f), 1), new PointF(Width, 0f));
			}
			SolidBrush backBrush = new SolidBrush(backgroundColor);
			g.SmoothingMode = SmoothingMode.AntiAlias;
			g.InterpolationMode = InterpolationMode.HighQualityBicubic;
			g.FillPolygon(backBrush, outline);
			// At or below minimum no bar is drawn.
			if (value > minimum)
			{
				// The bar is a similar triangle scaled to the progress. With minimum 0, maximum
				// 100, value 50 and a 200×40 control, barWidth is 100 and barHeight is 40 × 100 /
				// 200 = 20.
				int barWidth = (value - minimum) * Width / (maximum - minimum);
				int barHeight = Height * barWidth / Width;
				PointF[] barPoints = new PointF[]
				{
					new Point(0, Height),
					new Point(barWidth, Height),
					new Point(barWidth, Height - barHeight)
				};
				if (!flat)
				{
					barPoints = ImageExtensions.TranslatePoints(ImageExtensions.MirrorPoints(barPoints, new PointF(0f, 0f), 1), new PointF(Width, 0f));
				}
				SolidBrush barBrush = new SolidBrush(barColor);
				g.FillPolygon(barBrush, barPoints);
				barBrush.Dispose();
			}
			DrawLabel(g);
			backBrush.Dispose();
		}
		
		private void DrawLabel(Graphics g)
		{
			// The label box is offset right and down by a sixth of the control's size; the
			// not-flat case offsets it left by the same amount.
			Rectangle bounds = new Rectangle(Width / 6, Height / 6, Width, Height);
			if (!flat)
			{
				bounds = new Rectangle(-Width / 6, Height / 6, Width, Height);
			}
			TextRenderer.DrawText(g, Text, Font, bounds, ForeColor, Color.Transparent, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
		}

		public bool GetFlat()
		{
			return flat;
		}

		public void SetFlat(bool value)
		{
			flat = value;
			Invalidate();
		}

		public int GetMinimum()
		{
			return minimum;
		}

		public void SetMinimum(int value)
		{
			minimum = value;
			Invalidate();
		}

		public int GetMaximum()
		{
			return maximum;
		}

		public void SetMaximum(int value)
		{
			maximum = value;
			Invalidate();
		}

		public int GetValue()
		{
			return value;
		}

		public void SetValue(int newValue)
		{
			// An out-of-range value is ignored, which keeps the old value and causes no repaint.
			// Changing minimum or maximum later does not re-check the stored value.
			if (newValue < minimum || newValue > maximum)
			{
				return;
			}
			value = newValue;
			Invalidate();
		}

		public Color GetBarColor()
		{
			return barColor;
		}

		public void SetBarColor(Color value)
		{
			barColor = value;
			Invalidate();
		}

		public Color GetBackColor()
		{
			return backgroundColor;
		}

		public void SetBackColor(Color value)
		{
			backgroundColor = value;
			Invalidate();
		}
	}
}
