namespace App.CaptureCrypto
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;

	public class TabItem
	{
		private TabStrip.TabStyle style;
		public readonly string Title;
		private int width = 130;
		private const int TextPadding = 20;
		private int height = 30;
		public Panel Container;
		private Label label;
		public Label Underline;
		private const int UnderlineHeight = 3;
		public Color ActiveBackColor;
		public Color InactiveBackColor;
		public Color ActiveForeColor;
		public Color InactiveForeColor;
		public EventHandler Selecting;
		public EventHandler Clicked;
		public bool IsActive;

		public TabItem(string title, int height, int left, Color activeBackColor, Color inactiveBackColor, Color activeForeColor, Color inactiveForeColor, EventHandler selecting, Font font, TabStrip.TabStyle style, EventHandler clicked = null)
		{
			this.Title = title;
			this.height = height;
			this.ActiveBackColor = activeBackColor;
			this.InactiveBackColor = inactiveBackColor;
			this.ActiveForeColor = activeForeColor;
			this.InactiveForeColor = inactiveForeColor;
			this.Selecting = selecting;
			this.Clicked = clicked;
			this.style = style;
			this.Container = new Panel
			{
				Width = this.width,
				Height = this.height,
				Left = left,
				Top = 0
			};
			this.label = new Label
			{
				Cursor = Cursors.Hand,
				Text = title,
				Width = this.width,
				Top = 0,
				TextAlign = ContentAlignment.MiddleCenter,
				AutoSize = false,
				Font = font,
				ForeColor = this.InactiveForeColor
			};
			this.label.Height = this.height;
			Size textSize = ImageExtensions.MeasureControlText(this.label);
			int requiredWidth = textSize.Width + TextPadding * 2;
			this.width = Math.Max(this.width, requiredWidth);
			this.Container.Width = this.width;
			this.label.Width = this.width;
			this.Container.Controls.Add(this.label);
			if (this.style != TabStrip.TabStyle.ARC)
			{
				this.Underline = new Label
				{
					Width = this.width,
					Height = UnderlineHeight,
					Left = 0
				};
				this.label.Height = this.height - UnderlineHeight;
				this.Container.Controls.Add(this.Underline);
				this.Underline.Top = this.label.Bottom;
			}
			this.label.Click += this.OnLabelClick;
		}

		private void ShowArc()
		{
			this.label.BackgroundImage = ImageExtensions.CreateTwoToneControlImage(this.label, this.ActiveBackColor, this.InactiveBackColor);
		}

		private void HideArc()
		{
			if (this.label.BackgroundImage != null)
			{
				this.label.BackgroundImage.Dispose();
			}
			this.label.BackgroundImage = null;
		}

		public void Select()
		{
			this.OnLabelClick(this, null);
		}

		private void OnLabelClick(object sender, EventArgs e)
		{
			if (this.IsActive)
			{
				return;
			}
			this.Selecting(this, e);
			this.Activate();
			if (this.Clicked != null)
			{
				this.Clicked(this, e);
			}
		}

		public void Deactivate()
		{
			this.IsActive = false;
			if (this.Underline != null)
			{
				this.Underline.BackColor = this.InactiveBackColor;
			}
			this.label.ForeColor = this.InactiveForeColor;
			if (this.style == TabStrip.TabStyle.BACKGROUND)
			{
				this.Container.BackColor = this.InactiveBackColor;
				return;
			}
			if (this.style == TabStrip.TabStyle.ARC)
			{
				this.HideArc();
			}
		}

		public void Activate()
		{
			this.IsActive = true;
			if (this.Underline != null)
			{
				this.Underline.BackColor = this.ActiveBackColor;
			}
			this.label.ForeColor = this.ActiveForeColor;
			if (this.style == TabStrip.TabStyle.BACKGROUND)
			{
				this.Container.BackColor = this.ActiveBackColor;
				return;
			}
			if (this.style == TabStrip.TabStyle.ARC)
			{
				this.ShowArc();
				return;
			}
			if (this.style == TabStrip.TabStyle.UNDERLINE)
			{
				this.label.ForeColor = this.ActiveBackColor;
			}
		}
	}

	public class TabStrip
	{
		public enum TabStyle
		{
			UNDERLINE,
			BACKGROUND,
			OVERLAP,
			ARC
		}

		private TabStrip.TabStyle style;
		public Panel ContentPanel;
		public TabItem ActiveTab;
		public List<TabItem> Tabs;
		private const int DefaultLineHeight = 1;
		private Label baseLine;
		private int tabHeight;
		private Color activeBackColor;
		private Color inactiveBackColor;
		private Color activeForeColor;
		private Color inactiveForeColor;
		private Font font;

		public bool Visible
		{
			get
			{
				return this.ContentPanel.Visible;
			}
			set
			{
				this.ContentPanel.Visible = value;
			}
		}

		public int TabCount
		{
			get
			{
				return this.Tabs.Count;
			}
		}

		public TabStrip(int width, int height, Color activeBackColor, Color activeForeColor, Font font, int lineHeight = DefaultLineHeight, TabStrip.TabStyle? style = null, Color? inactiveBackColor = null, Color? inactiveForeColor = null)
		{
			this.activeBackColor = activeBackColor;
			this.inactiveBackColor = inactiveBackColor ?? Color.Transparent;
			this.activeForeColor = activeForeColor;
			this.inactiveForeColor = inactiveForeColor ?? this.activeForeColor;
			this.font = font;
			this.style = style.GetValueOrDefault();
			this.Tabs = new List<TabItem>();
			this.ContentPanel = new Panel
			{
				Width = width,
				Height = height
			};
			this.ContentPanel.Resize += this.OnPanelResize;
			this.tabHeight = height - lineHeight;
			this.baseLine = new Label
			{
				Top = this.tabHeight,
				Height = lineHeight,
				Width = width,
				BackColor = this.activeBackColor
			};
			this.ContentPanel.Controls.Add(this.baseLine);
		}

		public TabItem AddTab(string title, EventHandler clicked = null)
		{
			TabItem tab = new TabItem(title, this.tabHeight, this.NextTabLeft(), this.activeBackColor, this.inactiveBackColor, this.activeForeColor, this.inactiveForeColor, new EventHandler(this.OnTabSelecting), this.font, this.style, clicked);
			this.ContentPanel.Controls.Add(tab.Container);
			this.Tabs.Add(tab);
			return tab;
		}

		private int NextTabLeft()
		{
			int count = this.Tabs.Count;
			if (count == 0)
			{
				return 0;
			}
			return this.Tabs[count - 1].Container.Right;
		}

		private void OnTabSelecting(object sender, EventArgs e)
		{
			if (this.ActiveTab != null)
			{
				this.ActiveTab.Deactivate();
			}
			this.ActiveTab = (TabItem)sender;
		}

		public void SelectTab(int index)
		{
			this.Tabs[index].Select();
		}

		public void SelectTabByName(string title)
		{
			int index = 0;
			foreach (TabItem tab in this.Tabs)
			{
				if (tab.Title.Equals(title, StringComparison.OrdinalIgnoreCase))
				{
					this.Tabs[index].Select();
					break;
				}
				index++;
			}
		}

		private void OnPanelResize(object sender, EventArgs e)
		{
			if (this.baseLine != null)
			{
				this.baseLine.Width = this.ContentPanel.Width - this.ContentPanel.Padding.Left - this.ContentPanel.Padding.Right - this.baseLine.Left;
			}
		}
	}
}
