using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
namespace App.CaptureCrypto
{
	internal class CornerDotLabel : Label
	{
		private Color dotColor = Color.DarkGray;
		private int dotRadius = 4;
		private int dotMargin = 4;
		
		public CornerDotLabel()
		{
		}
		
		protected override void OnPaint(PaintEventArgs p)
		{
			base.OnPaint(p);
			DrawDots(p.Graphics);
		}
		
		private void DrawDots(Graphics p)
		{
			p.SmoothingMode = SmoothingMode.AntiAlias;
			p.InterpolationMode = InterpolationMode.HighQualityBicubic;
			int diameter = dotRadius * 2;
			Rectangle topLeft = new Rectangle(dotMargin, dotMargin, diameter, diameter);
			Rectangle topRight = new Rectangle(Width - diameter - dotMargin, dotMargin, diameter, diameter);
			Rectangle bottomRight = new Rectangle(Width - diameter - dotMargin, Height - diameter - dotMargin, diameter, diameter);
			Rectangle bottomLeft = new Rectangle(dotMargin, Height - diameter - dotMargin, diameter, diameter);
			SolidBrush brush = new SolidBrush(dotColor);
			p.FillEllipse(brush, topLeft);
			p.FillEllipse(brush, topRight);
			p.FillEllipse(brush, bottomRight);
			p.FillEllipse(brush, bottomLeft);
			brush.Dispose();
		}

		public int GetDotRadius()
		{
			return dotRadius;
		}

		public void SetDotRadius(int p)
		{
			dotRadius = p;
			Invalidate();
		}

		public int GetMargin()
		{
			return dotMargin;
		}

		public void SetMargin(int p)
		{
			dotMargin = p;
			Invalidate();
		}

		public Color GetDotColor()
		{
			return dotColor;
		}

		public void SetDotColor(Color p)
		{
			dotColor = p;
			Invalidate();
		}
	}
}
