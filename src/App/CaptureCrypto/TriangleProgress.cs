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
		
		protected override void OnPaint(PaintEventArgs p)
		{
			base.OnPaint(p);
			DrawTriangle(p.Graphics);
		}
		
		private void DrawTriangle(Graphics p)
		{
			PointF[] outline = new PointF[]
			{
				new Point(0, Height),
				new Point(Width, Height),
				new Point(Width, 0)
			};
			if (!flat)
			{
				outline = ImageExtensions.TranslatePoints(ImageExtensions.MirrorPoints(outline, new PointF(0f, 0f), 1), new PointF((float)Width, 0f));
			}
			SolidBrush backBrush = new SolidBrush(backgroundColor);
			p.SmoothingMode = SmoothingMode.AntiAlias;
			p.InterpolationMode = InterpolationMode.HighQualityBicubic;
			p.FillPolygon(backBrush, outline);
			if (value > minimum)
			{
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
					barPoints = ImageExtensions.TranslatePoints(ImageExtensions.MirrorPoints(barPoints, new PointF(0f, 0f), 1), new PointF((float)Width, 0f));
				}
				SolidBrush barBrush = new SolidBrush(barColor);
				p.FillPolygon(barBrush, barPoints);
				barBrush.Dispose();
			}
			DrawLabel(p);
			backBrush.Dispose();
		}
		
		private void DrawLabel(Graphics p)
		{
			Rectangle bounds = new Rectangle(Width / 6, Height / 6, Width, Height);
			if (!flat)
			{
				bounds = new Rectangle(-Width / 6, Height / 6, Width, Height);
			}
			TextRenderer.DrawText(p, Text, Font, bounds, ForeColor, Color.Transparent, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
		}

		public bool GetFlat()
		{
			return flat;
		}

		public void SetFlat(bool p)
		{
			flat = p;
			Invalidate();
		}

		public int GetMinimum()
		{
			return minimum;
		}

		public void SetMinimum(int p)
		{
			minimum = p;
			Invalidate();
		}

		public int GetMaximum()
		{
			return maximum;
		}

		public void SetMaximum(int p)
		{
			maximum = p;
			Invalidate();
		}

		public int GetValue()
		{
			return value;
		}

		public void SetValue(int p)
		{
			if (p < minimum || p > maximum)
			{
				return;
			}
			value = p;
			Invalidate();
		}

		public Color GetBarColor()
		{
			return barColor;
		}

		public void SetBarColor(Color p)
		{
			barColor = p;
			Invalidate();
		}

		public Color GetBackColor()
		{
			return backgroundColor;
		}

		public void SetBackColor(Color p)
		{
			backgroundColor = p;
			Invalidate();
		}
	}
}
