using System;
using System.Windows.Forms;
using App.CaptureCrypto;

namespace App.Background
{
	internal class HostField : FieldBase
	{
		public HostField()
		{
			this.editor = new Control();
			this.ConfigureEditor(true);
		}

		/// <summary>
		/// Replaces the placeholder from the constructor. Controls.Clear removes it, so only the
		/// attached control is laid out. Each call adds handlers again.
		/// </summary>
		public void AttachEditor(Control control)
		{
			this.editor = control;
			this.editor.GotFocus += new EventHandler(this.HandleGotFocus);
			this.editor.LostFocus += new EventHandler(this.HandleLostFocus);
			control.TextChanged += new EventHandler(this.HandleTextChanged);
			base.Controls.Clear();
			base.Controls.Add(this.editor);
		}

		private void HandleTextChanged(object sender, EventArgs e)
		{
			base.CheckValidity();
		}
	}
}
