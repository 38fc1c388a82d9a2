using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using App.Strings;
using Shared;

namespace App.CaptureCrypto
{
	/// <summary>
	/// A panel painting a rounded frame with a label notch, a caption row below it, and one hosted
	/// editor that is repositioned on every paint.
	/// </summary>
	internal abstract class FieldBase : Panel
	{
		public Control Editor
		{
			get
			{
				return this.editor;
			}
		}

		public string SubText
		{
			get
			{
				return this.subText;
			}
			set
			{
				// Repaints only when the text actually changes.
				string oldSubText = this.subText;
				this.subText = value;
				if (oldSubText != value)
				{
					base.Invalidate();
				}
			}
		}

		public Color UnfocusedColor
		{
			get
			{
				return this.unfocusedColor;
			}
			set
			{
				this.unfocusedColor = value;
			}
		}

		public Color FocusedColor
		{
			get
			{
				return this.focusedColor;
			}
			set
			{
				this.focusedColor = value;
			}
		}

		public Color ErrorColor
		{
			get
			{
				return this.errorColor;
			}
			set
			{
				this.errorColor = value;
			}
		}

		/// <summary>
		/// The setter does not repaint, and painting reads editor.Focused, not this flag.
		/// </summary>
		public bool HasFocus
		{
			get
			{
				return this.hasFocus;
			}
			set
			{
				this.hasFocus = value;
			}
		}

		public bool HasError
		{
			get
			{
				return this.hasError;
			}
			set
			{
				bool hadError = this.hasError;
				this.hasError = value;
				if (hadError != value)
				{
					base.Invalidate();
				}
			}
		}

		public int CornerRadius
		{
			get
			{
				return this.cornerRadius;
			}
			set
			{
				this.cornerRadius = value;
			}
		}

		public bool ShowLabel
		{
			get
			{
				return this.showLabel;
			}
			set
			{
				this.showLabel = value;
			}
		}

		public bool ShowSubText
		{
			get
			{
				return this.showSubText;
			}
			set
			{
				this.showSubText = value;
			}
		}

		public ColorScheme Validator
		{
			get
			{
				return this.validator;
			}
			set
			{
				this.validator = value;
			}
		}

		/// <summary>
		/// Subclasses must assign editor first; a null editor fails here.
		/// </summary>
		protected void ConfigureEditor(bool hookFocus = true)
		{
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			base.Controls.Add(this.editor);
			if (hookFocus)
			{
				this.editor.GotFocus += new EventHandler(this.HandleGotFocus);
				this.editor.LostFocus += new EventHandler(this.HandleLostFocus);
			}
		}

		protected void HandleLostFocus(object sender, EventArgs e)
		{
			this.hasFocus = false;
			base.Invalidate();
		}

		protected void HandleGotFocus(object sender, EventArgs e)
		{
			this.hasFocus = true;
			base.Invalidate();
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			base.Invalidate();
		}

		public Color GetStateColor()
		{
			// Error takes precedence over focus.
			if (!this.hasError)
			{
				if (!this.editor.Focused)
				{
					return this.unfocusedColor;
				}
				return this.focusedColor;
			}
			else
			{
				return this.errorColor;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			FieldBase.SetHighQuality(e.Graphics);
			this.DrawField(e.Graphics);
		}

		private void DrawField(Graphics g)
		{
			int width = base.ClientRectangle.Width;
			int height = base.ClientRectangle.Height;
			// Height splits into 8 rows with a subtext or 6 without. For example, 80 pixels gives
			// a unit of 10: label 0–20, frame 10–59, editor centred in 20–50, subtext 60–80.
			float unit = (float)height / (this.showSubText ? RowsWithSubText : RowsWithoutSubText);
			Color color = this.hasError ? this.errorColor : (this.editor.Focused ? this.focusedColor : this.unfocusedColor);
			Pen pen = new Pen(color, 1f);
			RectangleF frameRect = new RectangleF(1f, unit, width - 2, 5f * unit - 1f);
			Rectangle labelRect = new Rectangle(Convert.ToInt32(unit), 0, Convert.ToInt32(width - unit), Convert.ToInt32(2f * unit));
			Rectangle subTextRect = new Rectangle(0, Convert.ToInt32(height - 2f * unit), width, Convert.ToInt32(2f * unit));
			int x = Convert.ToInt32(unit);
			// An editor taller than three units gets a top above 2 * unit.
			int y = Convert.ToInt32(2f * unit + (3f * unit - this.editor.ClientSize.Height) / 2f);
			int editorWidth = Convert.ToInt32(width - 2f * unit);
			// Turning ShowLabel off drops the whole frame, while DrawCaptions still draws the
			// label text.
			if (this.showLabel)
			{
				float labelWidth = ImageExtensions.MeasureStringSize(base.Text, this.Font, 0, 0).Width;
				if (labelWidth > 0f)
				{
					// With the ±4 gap in DrawLabelFrame, an empty label still leaves an 8-pixel
					// break. For example, unit 10 gives a break from x 7 to 15.
					labelWidth += 8f;
				}
				this.DrawLabelFrame(g, pen, frameRect, unit, labelWidth);
			}
			this.DrawCaptions(g, color, labelRect, subTextRect);
			// The editor is moved inside OnPaint, so size changes take effect only on repaint.
			// Overrides may also draw into g.
			this.PositionEditor(g, x, y, editorWidth);
			pen.Dispose();
		}

		protected virtual void PositionEditor(Graphics g, int left, int top, int width)
		{
			this.editor.Left = left;
			this.editor.Top = top;
			this.editor.Width = width;
		}

		protected void DrawCaptions(Graphics g, Color color, Rectangle labelRect, Rectangle subTextRect)
		{
			if (!string.IsNullOrEmpty(base.Text))
			{
				TextRenderer.DrawText(g, base.Text, this.Font, labelRect, color, Color.Transparent, TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
			}
			if (this.showSubText && !string.IsNullOrEmpty(this.subText))
			{
				TextRenderer.DrawText(g, this.subText, this.Font, subTextRect, color, Color.Transparent, TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
			}
		}

		/// <summary>
		/// Traces the outline from the lower-left side around the corners, leaving a break in the
		/// top edge from labelStart - 4 to labelStart + labelWidth + 4. The Max/Min clamps keep the
		/// break within the top edge.
		/// </summary>
		protected void DrawLabelFrame(Graphics g, Pen pen, RectangleF bounds, float labelStart, float labelWidth)
		{
			float diameter = this.cornerRadius * 2;
			float x = bounds.X;
			float y = bounds.Y;
			float height = bounds.Height;
			float width = bounds.Width;
			g.DrawLine(pen, x, y + height - this.cornerRadius, x, y + this.cornerRadius);
			RectangleF arcRect = new RectangleF(x, y, diameter, diameter);
			g.DrawArc(pen, arcRect, 180f, 90f);
			g.DrawLine(pen, x + this.cornerRadius, y, Math.Max(x + 1f, x + labelStart - 4f), y);
			g.DrawLine(pen, Math.Min(x + width - this.cornerRadius - 1f, x + labelStart + labelWidth + 4f), y, x + width - this.cornerRadius, y);
			arcRect.X = x + width - diameter;
			g.DrawArc(pen, arcRect, 270f, 90f);
			g.DrawLine(pen, x + width, y + this.cornerRadius, x + width, y + height - this.cornerRadius);
			arcRect.Y = y + height - diameter;
			g.DrawArc(pen, arcRect, 0f, 90f);
			g.DrawLine(pen, x + width - this.cornerRadius, y + height, x + this.cornerRadius, y + height);
			arcRect.X = x;
			g.DrawArc(pen, arcRect, 90f, 90f);
		}

		/// <summary>
		/// Same outline as DrawLabelFrame with a narrower ±2 break. The caller owns and must
		/// dispose the returned path.
		/// </summary>
		protected GraphicsPath CreateLabelPath(RectangleF bounds, float labelStart, float labelWidth)
		{
			GraphicsPath path = new GraphicsPath();
			float diameter = this.cornerRadius * 2;
			float x = bounds.X;
			float y = bounds.Y;
			float height = bounds.Height;
			float width = bounds.Width;
			path.AddLine(x, y + height - this.cornerRadius, x, y + this.cornerRadius);
			RectangleF arcRect = new RectangleF(x, y, diameter, diameter);
			path.AddArc(arcRect, 180f, 90f);
			path.AddLine(x + this.cornerRadius, y, Math.Max(x + 1f, x + labelStart - 2f), y);
			path.AddLine(Math.Min(x + width - this.cornerRadius - 1f, x + labelStart + labelWidth + 2f), y, x + width - this.cornerRadius, y);
			arcRect.X = x + width - diameter;
			path.AddArc(arcRect, 270f, 90f);
			path.AddLine(x + width, y + this.cornerRadius, x + width, y + height - this.cornerRadius);
			arcRect.Y = y + height - diameter;
			path.AddArc(arcRect, 0f, 90f);
			path.AddLine(x + width - this.cornerRadius, y + height, x + this.cornerRadius, y + height);
			arcRect.X = x;
			path.AddArc(arcRect, 90f, 90f);
			return path;
		}

		protected static void SetHighQuality(Graphics g)
		{
			g.SmoothingMode = SmoothingMode.HighQuality;
			g.InterpolationMode = InterpolationMode.HighQualityBilinear;
			g.CompositingQuality = CompositingQuality.HighQuality;
			g.PixelOffsetMode = PixelOffsetMode.HighQuality;
		}

		public virtual string EditorText()
		{
			return this.editor.Text;
		}

		public virtual string DisplayText()
		{
			if (this.Validator == null)
			{
				return this.EditorText();
			}
			// A normalized form is returned only when a Validator is set; otherwise the raw editor
			// text is.
			return this.Validator.Normalize(this.EditorText());
		}

		/// <summary>
		/// With no Validator, it returns true and leaves HasError and the subtext untouched.
		/// Otherwise it writes the fields directly, bypassing the setters' change checks, and
		/// always repaints.
		/// </summary>
		public bool CheckValidity()
		{
			if (this.Validator == null)
			{
				return true;
			}
			this.hasError = !this.Validator.Accepts(this.EditorText());
			// The subtext is replaced by ErrorMessage even when the text is accepted.
			this.subText = this.Validator.ErrorMessage();
			base.Invalidate();
			return !this.hasError;
		}

		protected string subText = StringTable.GetText0();

		protected Color unfocusedColor = Color.Gray;

		protected Color focusedColor = Color.Green;

		protected Color errorColor = Color.Red;

		private const int RowsWithSubText = 8;

		private const int RowsWithoutSubText = 6;

		protected Control editor;

		protected int cornerRadius = 6;

		protected bool hasFocus;

		protected bool hasError;

		protected bool showLabel = true;

		protected bool showSubText = true;

		private ColorScheme validator;
	}
}
