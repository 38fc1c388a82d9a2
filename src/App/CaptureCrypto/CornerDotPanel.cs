/*
 * Flow layout panel that paints a dot in each of its four corners on top of its normal painting,
 * with the same geometry and setters as CornerDotLabel. Dot positions come from ClientSize rather
 * than the outer size, and each setter invalidates so a change repaints at once.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
namespace App.CaptureCrypto
{
	internal class CornerDotPanel : FlowLayoutPanel
	{
		private Color dotColor = Color.DarkGray;
		private int dotRadius = 4;
		private int dotMargin = 4;
		
		public CornerDotPanel()
		{
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			DrawDots(e.Graphics);
		}
		
		private void DrawDots(Graphics g)
		{
			g.SmoothingMode = SmoothingMode.AntiAlias;
			g.InterpolationMode = InterpolationMode.HighQualityBicubic;
			int diameter = dotRadius * 2;
			Rectangle topLeft = new Rectangle(dotMargin, dotMargin, diameter, diameter);
			// Right and bottom dots are measured from the client area: a 120×60 client with radius
			// 4 and margin 4 puts the bottom-right dot at (108, 48).
			Rectangle topRight = new Rectangle(ClientSize.Width - diameter - dotMargin, dotMargin, diameter, diameter);
			Rectangle bottomRight = new Rectangle(ClientSize.Width - diameter - dotMargin, ClientSize.Height - diameter - dotMargin, diameter, diameter);
			Rectangle bottomLeft = new Rectangle(dotMargin, ClientSize.Height - diameter - dotMargin, diameter, diameter);
			SolidBrush brush = new SolidBrush(dotColor);
			g.FillEllipse(brush, topLeft);
			g.FillEllipse(brush, topRight);
			g.FillEllipse(brush, bottomRight);
			g.FillEllipse(brush, bottomLeft);
			brush.Dispose();
		}

		public int GetDotRadius()
		{
			return dotRadius;
		}

		public void SetDotRadius(int value)
		{
			dotRadius = value;
			Invalidate();
		}

		public int GetMargin()
		{
			return dotMargin;
		}

		public void SetMargin(int value)
		{
			dotMargin = value;
			Invalidate();
		}

		public Color GetDotColor()
		{
			return dotColor;
		}

		public void SetDotColor(Color value)
		{
			dotColor = value;
			Invalidate();
		}
	}
}
