/*
 * Draws a bordered list of strings, one row per item, each row holding its 1-based number, a dot
 * and the text. Rows split the height evenly, and SetReversed puts the last item in the top row.
 * selectedIndex gets a rounded highlight behind its row, and indices in markedIndices are drawn in
 * selectedTextColor; both refer to item indices, not row positions. The getters and setters for
 * items and marked indices pass the list objects themselves, so changes made through them show at
 * the next repaint.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using App.Strings;
namespace App.CaptureCrypto
{
	internal class SelectableListPanel : Panel
	{
		private List<string> items = new List<string>();
		private List<int> markedIndices = new List<int>();
		private int selectedIndex = -1;
		private Color highlightColor = Color.DarkOrange;
		private Color borderColor = Color.Orange;
		private Color backgroundColor = Color.DarkBlue;
		private Color selectedTextColor = Color.White;
		private int borderWidth = 2;
		private int cornerRadius = 4;
		private bool reversed = false;
		
		public SelectableListPanel()
		{
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			DrawList(e.Graphics);
		}
		
		private void DrawList(Graphics g)
		{
			g.SmoothingMode = SmoothingMode.AntiAlias;
			g.InterpolationMode = InterpolationMode.HighQualityBicubic;
			SolidBrush brush = new SolidBrush(backgroundColor);
			Pen pen = new Pen(borderColor);
			pen.Width = borderWidth;
			pen.Alignment = PenAlignment.Inset;
			// Background and border are drawn first so the rows paint over them.
			g.FillRectangle(brush, new Rectangle(0, 0, Width, Height));
			g.DrawRectangle(pen, new Rectangle(0, 0, Width, Height));
			brush.Dispose();
			pen.Dispose();
			int count = items.Count;
			// An empty list draws no rows, so DrawItem's division by the item count is never
			// reached.
			for (int row = 0; row < count; row++)
			{
				if (reversed)
				{
					// Reversed with 3 items puts item 2 in row 0 and item 0 in row 2.
					DrawItem(g, count - row - 1, row);
				}
				else
				{
					DrawItem(g, row, row);
				}
			}
		}
		
		private void DrawItem(Graphics g, int index, int row)
		{
			// Each row measures the item count as a string, so all numbers share one column wide
			// enough for the largest number; with 12 items the column fits "12".
			int numberWidth = TextRenderer.MeasureText(items.Count.ToString(), Font).Width;
			// For Height 104, border 2 and 4 items, each row is (104 − 4) / 4 = 25 pixels. Only
			// row 0 is moved down by the border, so the rows start at y = 2, 25, 50 and 75.
			int rowHeight = (Height - 2 * borderWidth) / items.Count;
			// The dot's diameter is half the measured width of the bullet string from StringTable.
			int dotSize = TextRenderer.MeasureText(StringTable.GetBulletText(), Font).Width / 2;
			int top = rowHeight * row;
			if (row == 0)
			{
				top += borderWidth;
			}
			int innerWidth = Width - 2 * borderWidth;
			Rectangle numberBounds = new Rectangle(borderWidth, top, numberWidth, rowHeight);
			Rectangle dotBounds = new Rectangle(borderWidth + numberWidth, top + (rowHeight - dotSize) / 2, dotSize, dotSize);
			Rectangle textBounds = new Rectangle(borderWidth + numberWidth + dotSize, top, Width - numberWidth - dotSize, rowHeight);
			// Marking sets the colour of the number, dot and text alike; selection only adds the
			// highlight.
			Color textColor = (markedIndices.Contains(index) ? selectedTextColor : ForeColor);
			SolidBrush dotBrush = new SolidBrush(textColor);
			if (selectedIndex == index)
			{
				SolidBrush highlightBrush = new SolidBrush(highlightColor);
				// The highlight spans the inner width less 2 pixels on each side, with all four
				// corners rounded by cornerRadius.
				GraphicsPath highlightPath = ImageExtensions.CreateRoundedRectangleCorners(new Rectangle(borderWidth + 2, top, innerWidth - 4, rowHeight), cornerRadius, true, true, true, true);
				g.FillPath(highlightBrush, highlightPath);
				highlightBrush.Dispose();
				highlightPath.Dispose();
			}
			TextRenderer.DrawText(g, (index + 1).ToString(), Font, numberBounds, textColor, Color.Transparent, TextFormatFlags.VerticalCenter);
			g.FillEllipse(dotBrush, dotBounds);
			TextRenderer.DrawText(g, items[index], Font, textBounds, textColor, Color.Transparent, TextFormatFlags.VerticalCenter);
			dotBrush.Dispose();
		}

		public bool GetReversed()
		{
			return reversed;
		}

		/// <summary>
		/// These setters do not invalidate; only SetSelectedIndex and SetItems trigger a repaint.
		/// </summary>
		public void SetReversed(bool value)
		{
			reversed = value;
		}

		public Color GetSelectedTextColor()
		{
			return selectedTextColor;
		}

		public void SetSelectedTextColor(Color value)
		{
			selectedTextColor = value;
		}

		public Color GetHighlightColor()
		{
			return highlightColor;
		}

		public void SetHighlightColor(Color value)
		{
			highlightColor = value;
		}

		public Color GetBorderColor()
		{
			return borderColor;
		}

		public void SetBorderColor(Color value)
		{
			borderColor = value;
		}

		public Color GetBackColor()
		{
			return backgroundColor;
		}

		public void SetBackColor(Color value)
		{
			backgroundColor = value;
		}

		public int GetSelectedIndex()
		{
			return selectedIndex;
		}

		public void SetSelectedIndex(int value)
		{
			selectedIndex = value;
			Invalidate();
		}

		public List<int> GetMarkedIndices()
		{
			return markedIndices;
		}

		public void SetMarkedIndices(List<int> value)
		{
			markedIndices = value;
		}

		public List<string> GetItems()
		{
			return items;
		}

		public void SetItems(List<string> value)
		{
			items = value;
			Invalidate();
		}
	}
}
