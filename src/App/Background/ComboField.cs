using System;
using System.Windows.Forms;
using App.CaptureCrypto;

namespace App.Background
{
	internal class ComboField : FieldBase
	{
		public ComboField()
		{
			ComboBox comboBox = new ComboBox
			{
				DropDownStyle = ComboBoxStyle.DropDownList
			};
			// The editor must be assigned before ConfigureEditor, which adds it to Controls and
			// hooks its focus events.
			this.editor = comboBox;
			comboBox.TextChanged += new EventHandler(this.HandleTextChanged);
			this.ConfigureEditor(true);
		}

		public ComboBox ComboEditor()
		{
			return (ComboBox)this.editor;
		}

		private void HandleTextChanged(object sender, EventArgs e)
		{
			// A DropDownList changes text only through selection, so each new pick is validated
			// here.
			base.CheckValidity();
		}
	}
}
