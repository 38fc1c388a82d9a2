using System;
using System.Drawing;
using System.Windows.Forms;
using App.CaptureCrypto;

namespace App.Background
{
	internal class PasswordWithReveal : FieldBase
	{
		public PasswordWithReveal()
		{
			TextBox textBox = new TextBox
			{
				BorderStyle = BorderStyle.None,
				TextAlign = HorizontalAlignment.Center,
				UseSystemPasswordChar = true
			};
			textBox.TextChanged += new EventHandler(this.HandleTextChanged);
			this.editor = textBox;
			this.revealButton = new CheckBox
			{
				Appearance = Appearance.Button,
				FlatStyle = FlatStyle.Flat,
				Text = "Show",
				TextAlign = ContentAlignment.MiddleCenter,
				Cursor = Cursors.Hand
			};
			this.revealButton.FlatAppearance.BorderSize = 0;
			this.revealButton.CheckedChanged += new EventHandler(this.HandleRevealChanged);
			base.Controls.Add(this.revealButton);
			this.ConfigureEditor(true);
		}

		public TextBox TextEditor()
		{
			return (TextBox)this.editor;
		}

		protected override void PositionEditor(Graphics g, int left, int top, int width)
		{
			this.revealButton.Height = this.editor.Height;
			this.revealButton.Width = this.revealWidth;
			this.revealButton.Left = left + width - this.revealWidth;
			this.revealButton.Top = top;
			this.editor.Left = left;
			this.editor.Top = top;
			this.editor.Width = width - this.revealWidth;
		}

		private void HandleRevealChanged(object sender, EventArgs e)
		{
			this.TextEditor().UseSystemPasswordChar = !this.revealButton.Checked;
			this.revealButton.Text = this.revealButton.Checked ? "Hide" : "Show";
		}

		private void HandleTextChanged(object sender, EventArgs e)
		{
			base.CheckValidity();
		}

		private CheckBox revealButton;

		private int revealWidth = 56;
	}
}
