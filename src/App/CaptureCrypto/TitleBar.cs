/*
 * Draws a rounded, bordered title strip that moves its parent form when dragged and raises
 * CloseClicked when its round close button is clicked. Mouse-down decides whether a drag starts,
 * mouse-move either moves the form or updates the close-button hover state, and mouse-up ends the
 * drag. Painting and hit-testing both use GetCloseButtonBounds, so the drawn button and its
 * clickable area always match. When Minimal is set, the text and close button are neither drawn
 * nor clickable, but dragging still works.
 */
using App.Strings;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace App.CaptureCrypto
{
	internal class TitleBar : Control
	{
		private bool minimal;

		private bool closeHovered;

		private bool dragging;

		private Color hoverColor = Color.Red;

		private int cornerRadius = 20;

		private int buttonPadding = 20;

		private int headerHeight = 50;

		private Color backgroundColor = Color.LightGray;

		private bool dragEnabled = true;

		private int borderWidth = 2;

		private Color borderColor = ColorTranslator.FromHtml(StringTable.gsi());

		/// <summary>
		/// Client-space point of the last press. It is never updated during a drag: the control
		/// moves with the form, so the cursor keeps landing back near this point. For example, a
		/// press at (100,10) and a move to (105,12) shifts the form by (5,2).
		/// </summary>
		private Point dragStart = new Point(0);

		public event EventHandler CloseClicked;

		public bool Minimal
		{
			get
			{
				return minimal;
			}
			set
			{
				minimal = value;
			}
		}

		public int CornerRadius
		{
			get
			{
				return cornerRadius;
			}
			set
			{
				cornerRadius = value;
			}
		}

		public int ButtonPadding
		{
			get
			{
				return buttonPadding;
			}
			set
			{
				buttonPadding = value;
			}
		}

		public int HeaderHeight
		{
			get
			{
				return headerHeight;
			}
			set
			{
				headerHeight = value;
			}
		}

		public Color BackgroundColor
		{
			get
			{
				return backgroundColor;
			}
			set
			{
				backgroundColor = value;
			}
		}

		public bool DragEnabled
		{
			get
			{
				return dragEnabled;
			}
			set
			{
				dragEnabled = value;
			}
		}

		public int BorderWidth
		{
			get
			{
				return borderWidth;
			}
			set
			{
				borderWidth = value;
			}
		}

		public Color BorderColor
		{
			get
			{
				return borderColor;
			}
			set
			{
				borderColor = value;
			}
		}

		public TitleBar()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
		}

		/// <summary>
		/// While dragging, the form is moved and hover tracking is skipped. Otherwise the control
		/// repaints only when the hover state actually changes, not on every move.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (dragging)
			{
				int deltaX = e.Location.X - dragStart.X;
				int deltaY = e.Location.Y - dragStart.Y;
				Form form = FindForm();
				form.Left = form.Left + deltaX;
				form.Top = form.Top + deltaY;
			}
			else
			{
				Rectangle closeBounds = GetCloseButtonBounds();
				bool overClose = closeBounds.Contains(e.Location);
				if (overClose != closeHovered)
				{
					closeHovered = overClose;
					Invalidate();
				}
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			// Leaving the control mid-drag keeps the current hover state, because a fast drag can
			// move the cursor outside the control before the form catches up.
			if (!dragging)
			{
				closeHovered = false;
				Invalidate();
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			dragStart = e.Location;
			// Only a press inside the drag area starts a drag. Presses anywhere else still record
			// dragStart.
			dragging = IsInDragArea(e.Location);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			dragging = false;
			Invalidate();
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			// EventArgs carries no location, so the click point comes from the current cursor
			// position, converted to client coordinates.
			Point point = PointToClient(Cursor.Position);
			if (IsOverCloseButton(point))
			{
				RaiseCloseClicked();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics graphics = e.Graphics;
			SetHighQualityRendering(graphics);
			DrawTitleBar(graphics);
		}

		private void DrawTitleBar(Graphics g)
		{
			GraphicsPath outline = ImageExtensions.CreateRoundedRectanglePath(0f, 0f, ClientSize.Width, ClientSize.Height, cornerRadius, cornerRadius);
			SolidBrush brush = new SolidBrush(BackgroundColor);
			g.FillPath(brush, outline);
			if (BorderWidth > 0)
			{
				// A pen stroke is centred on its path, so the path is inset by half the border
				// width to keep the whole stroke inside the client area. With width 2, the path
				// starts at (1,1) and is 2 smaller in each dimension.
				GraphicsPath borderPath = ImageExtensions.CreateRoundedRectanglePath(BorderWidth / 2, BorderWidth / 2, ClientSize.Width - BorderWidth, ClientSize.Height - BorderWidth, cornerRadius, cornerRadius);
				Pen pen = new Pen(BorderColor);
				pen.Width = BorderWidth;
				g.DrawPath(pen, borderPath);
				pen.Dispose();
				borderPath.Dispose();
			}
			brush.Dispose();
			outline.Dispose();
			// In minimal mode only the filled and bordered shape is drawn.
			if (!minimal)
			{
				Rectangle bounds = new Rectangle(0, 0, ClientSize.Width, headerHeight);
				if (!string.IsNullOrEmpty(Text))
				{
					TextRenderer.DrawText(g, Text, Font, bounds, ForeColor, Color.Transparent, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
				}
				DrawCloseButton(g);
			}
		}

		private void DrawCloseButton(Graphics g)
		{
			int inset = 4;
			Rectangle buttonBounds = GetCloseButtonBounds();
			// Shrinking by 4 on each side keeps the cross inside the hover circle.
			Rectangle rect = new Rectangle(buttonBounds.X + inset, buttonBounds.Y + inset, buttonBounds.Width - 2 * inset, buttonBounds.Height - 2 * inset);
			if (closeHovered)
			{
				SolidBrush brush = new SolidBrush(hoverColor);
				g.FillEllipse(brush, buttonBounds);
				brush.Dispose();
			}
			Matrix matrix = new Matrix();
			// A plus sign rotated 45 degrees about the centre of rect becomes an X. The transform
			// is reset afterwards so later drawing is not rotated.
			matrix.RotateAt(45f, new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2));
			g.Transform = matrix;
			Pen pen = new Pen(Color.White, 3f);
			PointF left = new PointF(rect.X, rect.Y + rect.Height / 2);
			PointF top = new PointF(rect.X + rect.Width / 2, rect.Y);
			PointF right = new PointF(rect.Right, rect.Y + rect.Height / 2);
			PointF bottom = new PointF(rect.X + rect.Width / 2, rect.Bottom);
			g.DrawLine(pen, left, right);
			g.DrawLine(pen, top, bottom);
			g.Transform = new Matrix();
			pen.Dispose();
			matrix.Dispose();
		}

		private Rectangle GetCloseButtonBounds()
		{
			// With the defaults (header 50, padding 20), side is 30. The button sits at x = Width
			// - 50 and y = 10, which centres it vertically in the 50-pixel header.
			int side = headerHeight - ButtonPadding;
			return new Rectangle(Width - ButtonPadding - side, buttonPadding / 2, side, side);
		}

		private bool IsOverCloseButton(Point point)
		{
			if (minimal)
			{
				return false;
			}
			return GetCloseButtonBounds().Contains(point);
		}

		private bool IsInDragArea(Point point)
		{
			if (!dragEnabled)
			{
				return false;
			}
			// The rounded corner columns, cornerRadius wide on each side, are left out of the drag
			// area. The area covers only the header height, not the full control.
			Rectangle dragArea = new Rectangle(cornerRadius, 0, ClientSize.Width - 2 * cornerRadius, headerHeight);
			return dragArea.Contains(point);
		}

		protected static void SetHighQualityRendering(Graphics g)
		{
			g.SmoothingMode = SmoothingMode.HighQuality;
			g.InterpolationMode = InterpolationMode.HighQualityBilinear;
			g.CompositingQuality = CompositingQuality.HighQuality;
			g.PixelOffsetMode = PixelOffsetMode.HighQuality;
		}

		protected virtual void RaiseCloseClicked()
		{
			CloseClicked?.Invoke(this, EventArgs.Empty);
		}
	}
}
