using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
namespace App.CaptureCrypto
{
	internal class CircleToggleButton : Panel
	{
		private Color fillColor = Color.DarkBlue;
		private Color borderColor = Color.Orange;
		private Color hoverFillColor = Color.DarkOrange;
		private Image image = null;
		private bool hovered = false;
		private bool hoverEnabled = true;
		private bool crossed = false;
		
		public CircleToggleButton()
		{
		}
		
		protected override void OnMouseEnter(EventArgs p)
		{
			if (!hoverEnabled || crossed)
			{
				base.OnMouseEnter(p);
				return;
			}
			hovered = true;
			Invalidate();
			base.OnMouseEnter(p);
		}
		
		protected override void OnMouseLeave(EventArgs p)
		{
			if (!hoverEnabled || crossed)
			{
				base.OnMouseLeave(p);
				return;
			}
			hovered = false;
			Invalidate();
			base.OnMouseLeave(p);
		}
		
		protected override void OnPaint(PaintEventArgs p)
		{
			base.OnPaint(p);
			DrawButton(p.Graphics);
		}
		
		private void DrawButton(Graphics p)
		{
			p.SmoothingMode = SmoothingMode.AntiAlias;
			Rectangle bounds = new Rectangle(0, 0, Width, Height);
			int side = Math.Min(Width, Height);
			Rectangle square = new Rectangle((Width - side) / 2, (Height - side) / 2, side, side);
			SolidBrush brush = new SolidBrush((hovered ? hoverFillColor : fillColor));
			Pen pen = new Pen(borderColor);
			pen.Width = 2f;
			pen.Alignment = PenAlignment.Inset;
			p.FillEllipse(brush, bounds);
			p.DrawEllipse(pen, bounds);
			if (image != null)
			{
				int inset = Convert.ToInt32((double)side / 2.0 * (1.0 - 1.0 / Math.Sqrt(2.0)));
				Rectangle imageBounds = new Rectangle(square.X + inset, square.Y + inset, square.Width - 2 * inset, square.Height - 2 * inset);
				ImageExtensions.DrawImageFit(p, image, imageBounds);
			}
			DrawCaption(p);
			DrawCross(p, square);
			brush.Dispose();
			pen.Dispose();
		}
		
		private void DrawCross(Graphics p, Rectangle bounds)
		{
			if (!crossed)
			{
				return;
			}
			Pen pen = new Pen(Color.Red);
			pen.Width = 6f;
			pen.Alignment = PenAlignment.Inset;
			Point topLeft = new Point(bounds.X, bounds.Y);
			Point bottomRight = new Point(bounds.X + bounds.Width, bounds.Y + bounds.Height);
			Point bottomLeft = new Point(bounds.X, bounds.Y + bounds.Height);
			Point topRight = new Point(bounds.X + bounds.Width, bounds.Y);
			p.DrawLine(pen, topLeft, bottomRight);
			p.DrawLine(pen, bottomLeft, topRight);
			pen.Dispose();
		}
		
		private void DrawCaption(Graphics p)
		{
			if (Text.Length == 0)
			{
				return;
			}
			Rectangle bounds = new Rectangle(0, 0, Width, Height);
			TextRenderer.DrawText(p, Text, Font, bounds, ForeColor, Color.Transparent, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
		}

		public bool GetCrossed()
		{
			return crossed;
		}

		public void SetCrossed(bool p)
		{
			crossed = p;
			if (crossed)
			{
				hovered = false;
			}
			Enabled = !crossed;
			Invalidate();
		}

		public bool GetHoverEnabled()
		{
			return hoverEnabled;
		}

		public void SetHoverEnabled(bool p)
		{
			hoverEnabled = p;
			hovered = false;
			Invalidate();
		}

		public Color GetFillColor()
		{
			return fillColor;
		}

		public void SetFillColor(Color p)
		{
			fillColor = p;
		}

		public Color GetBorderColor()
		{
			return borderColor;
		}

		public void SetBorderColor(Color p)
		{
			borderColor = p;
		}

		public Color GetHoverFillColor()
		{
			return hoverFillColor;
		}

		public void SetHoverFillColor(Color p)
		{
			hoverFillColor = p;
		}

		public Image GetImage()
		{
			return image;
		}

		public void SetImage(Image p)
		{
			image = p;
		}
	}
}
