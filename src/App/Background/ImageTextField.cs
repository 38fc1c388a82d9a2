using System;
using System.Drawing;
using System.Windows.Forms;
using App.CaptureCrypto;

namespace App.Background
{
	internal class ImageTextField : FieldBase
	{
		public Image Icon
		{
			get
			{
				return this.icon;
			}
			set
			{
				this.icon = value;
			}
		}

		public ImageTextField()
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

		/// <summary>
		/// Reserves an iconSize-wide strip at the right for the icon. For example, width 228 leaves
		/// the text box 228 - 32 - 2 = 194 pixels.
		/// </summary>
		protected override void PositionEditor(Graphics g, int left, int top, int width)
		{
			int iconWidth = this.iconSize;
			Rectangle iconRect = new Rectangle(left + width - iconWidth, top, iconWidth, this.editor.ClientSize.Height);
			if (this.icon != null)
			{
				// The resized image is rebuilt and disposed on every paint; only the icon position
				// comes from iconRect.
				Image image = ImageExtensions.ResizeImage(this.icon, new Size(this.iconSize, this.iconSize), true);
				g.DrawImage(image, iconRect.Location);
				image.Dispose();
			}
			this.editor.Left = left;
			this.editor.Top = top;
			this.editor.Width = width - iconWidth - 2;
		}

		private void HandleTextChanged(object sender, EventArgs e)
		{
			base.CheckValidity();
		}

		private int iconSize = 32;

		private Image icon;
	}
}
