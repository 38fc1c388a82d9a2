/*
 * Draws a panel as a horizontal hexagon badge with a gradient fill, an outline, optional connector
 * lines out to the left and right edges, and a caption that may carry a letter prefix. The hexagon
 * lies between leftInset and rightInset, and slantAngle sets how far its slanted sides lean. Hover
 * switches currentColor between hoverColor and normalColor and repaints straight away through
 * Redraw. The gradient is derived from currentColor unless CenterColor or SurroundColor is set.
 * With hideOutline set, neither the badge nor the caption is drawn.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using App.Strings;
namespace App.CaptureCrypto
{
	internal class HexagonBadgePanel : Panel
	{
		private int leftInset = 2;
		private int rightInset = 2;
		private int borderWidth = 2;
		private int slantAngle = 30;
		private Color borderColor = Color.Orange;
		private Color normalColor = Color.DarkBlue;
		private Color currentColor = Color.DarkBlue;
		private Color hoverColor = Color.DarkOrange;
		private Color letterColor = Color.Orange;
		private int letterIndex = -1;
		private bool hoverEnabled = true;
		private bool hideOutline = false;
		/// <summary>
		/// When not empty, CenterColor and SurroundColor replace the gradient colours derived from
		/// currentColor.
		/// </summary>
		public Color CenterColor = Color.Empty;
		public Color SurroundColor = Color.Empty;
		
		public HexagonBadgePanel()
		{
		}
		
		/// <summary>
		/// A text change invalidates so the caption is redrawn.
		/// </summary>
		protected override void OnTextChanged(EventArgs e)
		{
			Invalidate();
			base.OnTextChanged(e);
		}
		
		protected override void OnMouseEnter(EventArgs e)
		{
			if (!hoverEnabled)
			{
				base.OnMouseEnter(e);
				return;
			}
			currentColor = hoverColor;
			Redraw();
			base.OnMouseEnter(e);
		}
		
		protected override void OnMouseLeave(EventArgs e)
		{
			if (!hoverEnabled)
			{
				base.OnMouseLeave(e);
				return;
			}
			currentColor = normalColor;
			Redraw();
			base.OnMouseLeave(e);
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			DrawBadge(e.Graphics);
		}
		
		private void DrawBadge(Graphics g)
		{
			if (hideOutline)
			{
				return;
			}
			g.SmoothingMode = SmoothingMode.AntiAlias;
			g.InterpolationMode = InterpolationMode.HighQualityBicubic;
			Pen pen = new Pen(borderColor);
			pen.Width = borderWidth;
			pen.Alignment = PenAlignment.Inset;
			// innerWidth is the span between the insets minus one; it places the gradient centre
			// and sizes the caption box.
			int innerWidth = GetInnerWidth() - 1;
			int middle = (Height - 1) / 2;
			// Connector stubs join each side point of the hexagon to the control edge, and are
			// drawn only when that inset is at least 2 pixels.
			if (leftInset >= 2)
			{
				g.DrawLine(pen, new Point(0, middle), new Point(leftInset, middle));
			}
			if (rightInset >= 2)
			{
				g.DrawLine(pen, new Point(Width - rightInset, middle), new Point(Width, middle));
			}
			// slant is the horizontal run of each slanted side. For Height 41, middle is 20, and
			// at 30 degrees slant = 20 × tan 30° ≈ 11.5, which rounds to 12.
			int slant = Convert.ToInt32(middle * Math.Tan(slantAngle * Math.PI / 180.0));
			List<Point> points = new List<Point>();
			// Vertices run clockwise on screen from the left point: top-left, top-right, right
			// point, bottom-right, bottom-left.
			points.Add(new Point(leftInset, middle));
			points.Add(new Point(leftInset + slant, 0));
			points.Add(new Point(Width - rightInset - slant, 0));
			points.Add(new Point(Width - rightInset, middle));
			points.Add(new Point(Width - rightInset - slant, Height));
			points.Add(new Point(leftInset + slant, Height));
			GraphicsPath path = new GraphicsPath();
			path.AddPolygon(points.ToArray());
			PathGradientBrush brush = new PathGradientBrush(path);
			// The centre is lightened by 10% and the edge darkened by 20% from currentColor, so
			// switching to the hover colour shifts the whole gradient.
			brush.CenterColor = (CenterColor.IsEmpty ? ControlPaint.Light(currentColor, 0.1f) : CenterColor);
			brush.CenterPoint = new PointF(leftInset + innerWidth / 2, middle);
			brush.SurroundColors = new Color[]
			{
				(SurroundColor.IsEmpty ? ControlPaint.Dark(currentColor, 0.2f) : SurroundColor)
			};
			g.FillPolygon(brush, points.ToArray());
			g.DrawPolygon(pen, points.ToArray());
			// The caption box runs between the inner ends of the slanted sides.
			DrawCaption(g, new Rectangle(leftInset + slant, 0, innerWidth - 2 * slant, Height));
			path.Dispose();
			pen.Dispose();
			brush.Dispose();
		}
		
		private void DrawCaption(Graphics g, Rectangle bounds)
		{
			if (Text.Length == 0)
			{
				return;
			}
			// A negative letterIndex draws the text centred with word wrap. Otherwise a letter
			// prefix is drawn first.
			if (letterIndex < 0)
			{
				TextRenderer.DrawText(g, Text, Font, bounds, ForeColor, Color.Transparent, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
				return;
			}
			// letterIndex 0 gives 'A' and 1 gives 'B', followed by the string from
			// StringTable.GetText80. The text then starts right after the measured prefix width
			// and is no longer centred horizontally.
			string prefix = char.ConvertFromUtf32(letterIndex + 65) + StringTable.GetText80();
			int prefixWidth = TextRenderer.MeasureText(prefix, Font).Width;
			Rectangle prefixBounds = new Rectangle(bounds.X, bounds.Y, prefixWidth, bounds.Height);
			bounds = new Rectangle(bounds.X + prefixWidth, bounds.Y, bounds.Width - prefixWidth, bounds.Height);
			TextRenderer.DrawText(g, prefix, Font, prefixBounds, letterColor, Color.Transparent, TextFormatFlags.VerticalCenter);
			TextRenderer.DrawText(g, Text, Font, bounds, ForeColor, Color.Transparent, TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
		}
		
		private void Redraw()
		{
			// Paints directly on a new Graphics for the control instead of invalidating, so a
			// hover colour change shows at once.
			Graphics g = CreateGraphics();
			DrawBadge(g);
			g.Dispose();
		}

		public bool GetHideOutline()
		{
			return hideOutline;
		}

		public void SetHideOutline(bool value)
		{
			hideOutline = value;
			// Hiding the outline also resets the colour to normal, so showing it again does not
			// start in the hover colour.
			if (value)
			{
				currentColor = normalColor;
			}
			Invalidate();
		}

		public bool GetHoverEnabled()
		{
			return hoverEnabled;
		}

		public void SetHoverEnabled(bool value)
		{
			hoverEnabled = value;
			currentColor = normalColor;
			Invalidate();
		}

		public int GetLetterIndex()
		{
			return letterIndex;
		}

		/// <summary>
		/// These letter, geometry and colour setters do not invalidate, so their changes show on
		/// the next repaint.
		/// </summary>
		public void SetLetterIndex(int value)
		{
			letterIndex = value;
		}

		public int GetSlantAngle()
		{
			return slantAngle;
		}

		public void SetSlantAngle(int value)
		{
			slantAngle = value;
		}

		public int GetBorderWidth()
		{
			return borderWidth;
		}

		public void SetBorderWidth(int value)
		{
			borderWidth = value;
		}

		public int GetLeftInset()
		{
			return leftInset;
		}

		public void SetLeftInset(int value)
		{
			leftInset = value;
		}

		public int GetRightInset()
		{
			return rightInset;
		}

		public void SetRightInset(int value)
		{
			rightInset = value;
		}

		public Color GetBorderColor()
		{
			return borderColor;
		}

		public void SetBorderColor(Color value)
		{
			borderColor = value;
		}

		public Color GetNormalColor()
		{
			return normalColor;
		}

		public void SetNormalColor(Color value)
		{
			normalColor = value;
			currentColor = normalColor;
			Invalidate();
		}

		public Color GetHoverColor()
		{
			return hoverColor;
		}

		public void SetHoverColor(Color value)
		{
			hoverColor = value;
		}

		public Color GetLetterColor()
		{
			return letterColor;
		}

		public void SetLetterColor(Color value)
		{
			letterColor = value;
		}

		public int GetInnerWidth()
		{
			return Width - leftInset - rightInset;
		}
	}
}
