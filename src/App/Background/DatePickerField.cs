using System;
using System.Windows.Forms;
using App.CaptureCrypto;

namespace App.Background
{
	internal class DatePickerField : FieldBase
	{
		public DatePickerField()
		{
			DateTimePicker picker = new DateTimePicker();
			picker.TextChanged += new EventHandler(this.HandleTextChanged);
			// Assigned before ConfigureEditor, which adds this picker to Controls and hooks its
			// focus events.
			this.editor = picker;
			this.ConfigureEditor(true);
		}

		public DateTimePicker DateEditor()
		{
			return (DateTimePicker)this.editor;
		}

		private void HandleTextChanged(object sender, EventArgs e)
		{
			base.CheckValidity();
		}
	}
}
