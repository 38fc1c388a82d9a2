/*
 * Draws a round button: a filled ellipse with a border, an optional image fitted inside the
 * circle, centred caption text and, when crossed, a red X over everything. Hover swaps the fill to
 * hoverFillColor: OnMouseEnter and OnMouseLeave set the hovered flag and invalidate, but only
 * while hover is enabled and the button is not crossed. All drawing happens in DrawButton during
 * OnPaint, in the order fill, border, image, caption, cross, so the cross is painted last and lies
 * on top.
 */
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
		
		protected override void OnMouseEnter(EventArgs e)
		{
			// While crossed or with hover turned off, the hovered flag is left as it is, so the
			// fill keeps its current colour.
			if (!hoverEnabled || crossed)
			{
				base.OnMouseEnter(e);
				return;
			}
			hovered = true;
			Invalidate();
			base.OnMouseEnter(e);
		}
		
		protected override void OnMouseLeave(EventArgs e)
		{
			if (!hoverEnabled || crossed)
			{
				base.OnMouseLeave(e);
				return;
			}
			hovered = false;
			Invalidate();
			base.OnMouseLeave(e);
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			DrawButton(e.Graphics);
		}
		
		private void DrawButton(Graphics g)
		{
			g.SmoothingMode = SmoothingMode.AntiAlias;
			// The ellipse fills the whole control rectangle, so a non-square control gets an oval.
			// The image and the cross use the centred square whose side is min(Width, Height).
			Rectangle bounds = new Rectangle(0, 0, Width, Height);
			int side = Math.Min(Width, Height);
			Rectangle square = new Rectangle((Width - side) / 2, (Height - side) / 2, side, side);
			SolidBrush brush = new SolidBrush((hovered ? hoverFillColor : fillColor));
			Pen pen = new Pen(borderColor);
			pen.Width = 2f;
			pen.Alignment = PenAlignment.Inset;
			g.FillEllipse(brush, bounds);
			g.DrawEllipse(pen, bounds);
			if (image != null)
			{
				// The inset leaves the largest square that fits inside a circle of diameter side.
				// For side 100 it is 50 × (1 − 1/√2) ≈ 14.6, which rounds to 15 and gives a 70×70
				// image box.
				int inset = Convert.ToInt32(side / 2.0 * (1.0 - 1.0 / Math.Sqrt(2.0)));
				Rectangle imageBounds = new Rectangle(square.X + inset, square.Y + inset, square.Width - 2 * inset, square.Height - 2 * inset);
				ImageExtensions.DrawImageFit(g, image, imageBounds);
			}
			DrawCaption(g);
			DrawCross(g, square);
			brush.Dispose();
			pen.Dispose();
		}
		
		private void DrawCross(Graphics g, Rectangle bounds)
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
			g.DrawLine(pen, topLeft, bottomRight);
			g.DrawLine(pen, bottomLeft, topRight);
			pen.Dispose();
		}
		
		private void DrawCaption(Graphics g)
		{
			if (Text.Length == 0)
			{
				return;
			}
			Rectangle bounds = new Rectangle(0, 0, Width, Height);
			TextRenderer.DrawText(g, Text, Font, bounds, ForeColor, Color.Transparent, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
		}

		public bool GetCrossed()
		{
			return crossed;
		}

		/// <summary>
		/// Crossing clears hover and sets Enabled to false; uncrossing sets Enabled back to true.
		/// </summary>
		public void SetCrossed(bool value)
		{
			crossed = value;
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

		public void SetHoverEnabled(bool value)
		{
			hoverEnabled = value;
			hovered = false;
			Invalidate();
		}

		public Color GetFillColor()
		{
			return fillColor;
		}

		/// <summary>
		/// The colour and image setters do not invalidate, so their changes show on the next
		/// repaint.
		/// </summary>
		public void SetFillColor(Color value)
		{
			fillColor = value;
		}

		public Color GetBorderColor()
		{
			return borderColor;
		}

		public void SetBorderColor(Color value)
		{
			borderColor = value;
		}

		public Color GetHoverFillColor()
		{
			return hoverFillColor;
		}

		public void SetHoverFillColor(Color value)
		{
			hoverFillColor = value;
		}

		public Image GetImage()
		{
			return image;
		}

		public void SetImage(Image value)
		{
			image = value;
		}
	}
}
