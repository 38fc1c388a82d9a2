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

		protected override void OnMouseMove(MouseEventArgs p)
		{
			base.OnMouseMove(p);
			if (dragging)
			{
				int num = p.Location.X - dragStart.X;
				int num2 = p.Location.Y - dragStart.Y;
				Form form = FindForm();
				form.Left = form.Left + num;
				form.Top = form.Top + num2;
			}
			else
			{
				Rectangle rectangle = GetCloseButtonBounds();
				bool flag = rectangle.Contains(p.Location);
				if (flag != closeHovered)
				{
					closeHovered = flag;
					Invalidate();
				}
			}
		}

		protected override void OnMouseLeave(EventArgs p)
		{
			base.OnMouseLeave(p);
			if (!dragging)
			{
				closeHovered = false;
				Invalidate();
			}
		}

		protected override void OnMouseDown(MouseEventArgs p)
		{
			base.OnMouseDown(p);
			dragStart = p.Location;
			dragging = IsInDragArea(p.Location);
		}

		protected override void OnMouseUp(MouseEventArgs p)
		{
			base.OnMouseUp(p);
			dragging = false;
			Invalidate();
		}

		protected override void OnClick(EventArgs p)
		{
			base.OnClick(p);
			Point point = PointToClient(Cursor.Position);
			if (IsOverCloseButton(point))
			{
				RaiseCloseClicked();
			}
		}

		protected override void OnPaint(PaintEventArgs p)
		{
			base.OnPaint(p);
			Graphics graphics = p.Graphics;
			SetHighQualityRendering(graphics);
			DrawTitleBar(graphics);
		}

		private void DrawTitleBar(Graphics p)
		{
			GraphicsPath graphicsPath = ImageExtensions.CreateRoundedRectanglePath(0f, 0f, ClientSize.Width, ClientSize.Height, cornerRadius, cornerRadius);
			SolidBrush solidBrush = new SolidBrush(BackgroundColor);
			p.FillPath(solidBrush, graphicsPath);
			if (BorderWidth > 0)
			{
				GraphicsPath graphicsPath2 = ImageExtensions.CreateRoundedRectanglePath(BorderWidth / 2, BorderWidth / 2, ClientSize.Width - BorderWidth, ClientSize.Height - BorderWidth, cornerRadius, cornerRadius);
				Pen pen = new Pen(BorderColor);
				pen.Width = BorderWidth;
				p.DrawPath(pen, graphicsPath2);
				pen.Dispose();
				graphicsPath2.Dispose();
			}
			solidBrush.Dispose();
			graphicsPath.Dispose();
			if (!minimal)
			{
				Rectangle bounds = new Rectangle(0, 0, ClientSize.Width, headerHeight);
				if (!string.IsNullOrEmpty(Text))
				{
					TextRenderer.DrawText(p, Text, Font, bounds, ForeColor, Color.Transparent, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
				}
				DrawCloseButton(p);
			}
		}

		private void DrawCloseButton(Graphics p)
		{
			int num2 = 4;
			Rectangle rectangle = GetCloseButtonBounds();
			Rectangle rect = new Rectangle(rectangle.X + num2, rectangle.Y + num2, rectangle.Width - 2 * num2, rectangle.Height - 2 * num2);
			if (closeHovered)
			{
				SolidBrush solidBrush = new SolidBrush(hoverColor);
				p.FillEllipse(solidBrush, rectangle);
				solidBrush.Dispose();
			}
			Matrix matrix = new Matrix();
			matrix.RotateAt(45f, new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2));
			p.Transform = matrix;
			Pen pen = new Pen(Color.White, 3f);
			PointF pointF = new PointF(rect.X, rect.Y + rect.Height / 2);
			PointF pointF2 = new PointF(rect.X + rect.Width / 2, rect.Y);
			PointF pointF3 = new PointF(rect.Right, rect.Y + rect.Height / 2);
			PointF pointF4 = new PointF(rect.X + rect.Width / 2, rect.Bottom);
			p.DrawLine(pen, pointF, pointF3);
			p.DrawLine(pen, pointF2, pointF4);
			p.Transform = new Matrix();
			pen.Dispose();
			matrix.Dispose();
		}

		private Rectangle GetCloseButtonBounds()
		{
			int num = headerHeight - ButtonPadding;
			return new Rectangle(Width - ButtonPadding - num, buttonPadding / 2, num, num);
		}

		private bool IsOverCloseButton(Point p)
		{
			if (minimal)
			{
				return false;
			}
			return GetCloseButtonBounds().Contains(p);
		}

		private bool IsInDragArea(Point p)
		{
			if (!dragEnabled)
			{
				return false;
			}
			Rectangle rectangle = new Rectangle(cornerRadius, 0, ClientSize.Width - 2 * cornerRadius, headerHeight);
			return rectangle.Contains(p);
		}

		protected static void SetHighQualityRendering(Graphics p)
		{
			p.SmoothingMode = SmoothingMode.HighQuality;
			p.InterpolationMode = InterpolationMode.HighQualityBilinear;
			p.CompositingQuality = CompositingQuality.HighQuality;
			p.PixelOffsetMode = PixelOffsetMode.HighQuality;
		}

		protected virtual void RaiseCloseClicked()
		{
			CloseClicked?.Invoke(this, EventArgs.Empty);
		}
	}
}
