using System;
using System.Windows.Forms;
using App.CaptureCrypto;

namespace App.Background
{
	internal class TextField : FieldBase
	{
		public TextField()
		{
			TextBox textBox = new TextBox
			{
				BorderStyle = BorderStyle.None,
				TextAlign = HorizontalAlignment.Center
			};
			// Each edit runs CheckValidity, which refreshes HasError and the subtext when a
			// Validator is set.
			textBox.TextChanged += new EventHandler(this.HandleTextChanged);
			this.editor = textBox;
			this.ConfigureEditor(true);
		}

		public TextBox TextEditor()
		{
			return (TextBox)this.editor;
		}

		private void HandleTextChanged(object sender, EventArgs e)
		{
			base.CheckValidity();
		}
	}
}
