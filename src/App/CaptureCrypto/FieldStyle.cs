using System.Drawing;

namespace App.CaptureCrypto
{
	/// <summary>
	/// Defaults match FieldBase's initial colors and corner radius.
	/// </summary>
	internal class FieldStyle
	{
		public Color UnfocusedColor = Color.Gray;

		public Color FocusedColor = Color.Green;

		public Color ErrorColor = Color.Red;

		public int CornerRadius = 6;
	}
}
