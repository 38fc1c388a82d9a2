using System.Windows.Forms;
using App.CaptureCrypto;
using App.Strings;

namespace App.Background
{
	internal class DateTimeField : FieldBase
	{
		public DateTimeField()
		{
			DateTimePicker picker = new DateTimePicker
			{
				CustomFormat = StringTable.grn(),
				ShowUpDown = true
			};
			// CustomFormat only takes effect with Custom format. This class hooks no TextChanged,
			// so editing never triggers validation.
			picker.Format = DateTimePickerFormat.Custom;
			picker.Text = StringTable.grz();
			this.editor = picker;
			this.ConfigureEditor(true);
		}

		public DateTimePicker DateTimeEditor()
		{
			return (DateTimePicker)this.editor;
		}
	}
}
