using System.Drawing;
using System.Windows.Forms;
using App.Background;
using App.Strings;
using Shared;

namespace App.CaptureCrypto
{
	internal class FieldFactory
	{
		/// <summary>
		/// Accent and error colors both read the same string-table entry, so they start equal.
		/// </summary>
		static FieldFactory()
		{
			FieldFactory.accentColor = ColorTranslator.FromHtml(StringTable.gsf());
			FieldFactory.labelFont = new Font(StringTable.gry(), 10f, FontStyle.Regular);
			FieldFactory.editorFont = new Font(StringTable.gry(), 14f, FontStyle.Regular);
			FieldFactory.focusedColor = ColorTranslator.FromHtml(StringTable.gsg());
			FieldFactory.errorColor = ColorTranslator.FromHtml(StringTable.gsf());
			FieldFactory.unfocusedColor = ColorTranslator.FromHtml(StringTable.gsh());
		}

		/// <summary>
		/// Only affects fields configured afterwards. The label font and error color keep their
		/// initial values.
		/// </summary>
		public static void ApplyTheme()
		{
			FieldFactory.editorFont = AppFonts.BaseFont;
			FieldFactory.focusedColor = ThemeColors.SecondaryGreyHover;
			FieldFactory.unfocusedColor = Color.Black;
		}

		/// <summary>
		/// The font goes to the editor present now. For HostField, that is the placeholder that
		/// AttachEditor later replaces.
		/// </summary>
		public static void ConfigureField(FieldBase field, string label, int width = 260, int height = 80, int margin = 4)
		{
			field.Text = label;
			field.Width = width;
			field.Height = height;
			field.Font = FieldFactory.labelFont;
			field.Margin = new Padding(margin);
			field.UnfocusedColor = FieldFactory.unfocusedColor;
			field.FocusedColor = FieldFactory.focusedColor;
			field.ErrorColor = FieldFactory.errorColor;
			field.Editor.Font = FieldFactory.editorFont;
		}

		public static PasswordWithReveal CreateField(string label, int width = 260, int height = 80, int margin = 4)
		{
			PasswordWithReveal field = new PasswordWithReveal();
			FieldFactory.ConfigureField(field, label, width, height, margin);
			return field;
		}

		public static TextField CreateTextField(string label, int width = 260, int height = 80, int margin = 4)
		{
			TextField field = new TextField();
			FieldFactory.ConfigureField(field, label, width, height, margin);
			return field;
		}

		public static ComboField CreateComboField(string label, int width = 260, int height = 80, int margin = 4)
		{
			ComboField field = new ComboField();
			FieldFactory.ConfigureField(field, label, width, height, margin);
			return field;
		}

		public static HostField CreateHostField(string label, int width = 260, int height = 80, int margin = 4)
		{
			HostField field = new HostField();
			FieldFactory.ConfigureField(field, label, width, height, margin);
			return field;
		}

		private static Font labelFont;

		private static Font editorFont;

		private static Color focusedColor;

		private static Color errorColor;

		private static Color unfocusedColor;

		private static Color accentColor;
	}
}
