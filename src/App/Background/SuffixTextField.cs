using System;
using System.Drawing;
using System.Windows.Forms;
using App.CaptureCrypto;
using App.Strings;

namespace App.Background
{
	internal class SuffixTextField : FieldBase
	{
		public string Suffix
		{
			get
			{
				return this.suffix;
			}
			set
			{
				this.suffix = value;
			}
		}

		public SuffixTextField()
		{
			TextBox textBox = new TextBox
			{
				BorderStyle = BorderStyle.None,
				TextAlign = HorizontalAlignment.Center
			};
			textBox.TextChanged += new EventHandler(this.HandleTextChanged);
			this.editor = textBox;
			this.ConfigureEditor(true);
		}

		public TextBox TextEditor()
		{
			return this.editor as TextBox;
		}

		/// <summary>
		/// The suffix strip is always at least minSuffixWidth wide. For example, width 228 with a
		/// short suffix leaves the text box 228 - 64 = 164.
		/// </summary>
		protected override void PositionEditor(Graphics g, int left, int top, int width)
		{
			Brush brush = new SolidBrush(Color.LightGray);
			SizeF suffixSize = ImageExtensions.MeasureStringSize(this.suffix, this.editor.Font, 0, 0);
			int suffixWidth = Math.Max(Convert.ToInt32(suffixSize.Width), this.minSuffixWidth);
			Rectangle suffixRect = new Rectangle(left + width - suffixWidth, top, suffixWidth, this.editor.ClientSize.Height);
			// The grey strip is filled even when the suffix is empty, so the reserved space stays
			// visible.
			g.FillRectangle(brush, suffixRect);
			if (!string.IsNullOrEmpty(this.suffix))
			{
				TextRenderer.DrawText(g, this.suffix, this.editor.Font, suffixRect, Color.Black, Color.Transparent, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
			}
			this.editor.Left = left;
			this.editor.Top = top;
			this.editor.Width = width - suffixWidth;
			brush.Dispose();
		}

		private void HandleTextChanged(object sender, EventArgs e)
		{
			base.CheckValidity();
		}

		private int minSuffixWidth = 64;

		private string suffix = StringTable.GetText0();
	}
}
