/*
 * Draws one filled pie slice in a chosen colour and renders the control's Text centred on top of
 * it. Each setter that changes the drawing stores the value and calls Invalidate, and resizing
 * invalidates too, so OnPaint repaints. OnPaint first makes sure slice bounds exist, then fills
 * the slice, then draws the text over it. Default bounds are taken from the control's Size only
 * while their width is zero, so a later resize keeps the earlier rectangle unless SetPieBounds
 * replaces it.
 */
using System.Windows.Forms;
using System.Drawing;
using System;
using System.Drawing.Drawing2D;
namespace App.CaptureCrypto
{
    /* 
     * Simple control that can be used to display pie chart form data.
     */
    public class PieChart : Control
    {
        private Color SliceColor = Color.Gray;
        private float startAngle;
        private float sweepAngle = 45f;
        private Rectangle sliceRectrangle;
        private ContentAlignment textAlign = ContentAlignment.MiddleCenter;

        public PieChart(Color? sliceColor=null)
        {
            // A null argument falls back to the field's initial gray, and a Transparent argument
            // is ignored by SetPieColor, which also leaves gray.
            SetPieColor(sliceColor??SliceColor);
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            
            checkSliceRectangle();
            DrawPie(e.Graphics);
            DrawText(e.Graphics);
        }
        
        // For getting the pie its correct shape we must draw a rectangle in 
        // which it will perfectly fit.
        private void checkSliceRectangle()
        {
            // A zero width means the bounds were never set or were set empty, so the whole control
            // area is used, for example 100x80 gives an ellipse filling it.
            if (sliceRectrangle.Width == 0)
                sliceRectrangle = new Rectangle(Point.Empty, Size);
        }

        private void DrawPie(Graphics graph)
        {
            SolidBrush sliceBrush = new SolidBrush(SliceColor);
            // Angles are in degrees, measured clockwise, so the defaults 0 and 45 fill an eighth
            // of the ellipse.
            graph.FillPie(sliceBrush, sliceRectrangle, startAngle, sweepAngle);
            sliceBrush.Dispose();
        }
        
        private void DrawText(Graphics graph)
        {    
            if (Text.Length == 0)
                return;

            Rectangle rect = ClientRectangle;

            // A transparent background keeps the slice visible behind the text.
            TextRenderer.DrawText(graph, Text, Font, rect, ForeColor, System.Drawing.Color.Transparent,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
        }
        public Color GetPieColor()
        {
            return SliceColor;
        }
        public void SetPieColor(Color value)
        {
            // Transparent is rejected with no repaint, so the previous colour stays.
            if (value == System.Drawing.Color.Transparent)
                return;
            SliceColor = value;
            Invalidate();
        }
        public float GetSweepAngle()
        {
            return sweepAngle;
        }
        public void SetSweepAngle(float value)
        {
            sweepAngle = value;
            Invalidate();
        }
        public float GetStartAngle()
        {
            return startAngle;
        }
        public void SetStartAngle(float value)
        {
            startAngle = value;
            Invalidate();
        }
        public Rectangle GetPieBounds()
        {
            return sliceRectrangle;
        }
        public void SetPieBounds(Rectangle value)
        {  
            sliceRectrangle = value;
            Invalidate();
        }
        public ContentAlignment GetTextAlignment()
        {
            return textAlign;
        }
        public void SetTextAlignment(ContentAlignment value)
        {
            textAlign = value;
        }


    }
}
