namespace App.CaptureCrypto
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;

	internal class Section
	{
		private int headerHeight = 1;
		private FlowLayoutPanel container;
		private FlowLayoutPanel itemsPanel;
		private LabeledDivider divider;
		private SectionHost host;
		private List<SectionItem> items;
		private bool expanded = false;
		private Color headerColor;
		public int HeaderHeight
		{
			get
			{
				return this.headerHeight;
			}
			set
			{
				this.headerHeight = value;
			}
		}

		public Color HeaderColor
		{
			get
			{
				return this.headerColor;
			}
			set
			{
				this.headerColor = value;
			}
		}

		public bool IsSelected
		{
			get
			{
				return this.selected;
			}
			set
			{
				this.selected = value;
			}
		}

		private bool selected = false;

		private SectionManager manager;
		public SectionManager Manager
		{
			get
			{
				return this.manager;
			}
			set
			{
				this.manager = value;
			}
		}

		public List<SectionItem> Items
		{
			get
			{
				return this.items;
			}
			set
			{
				this.items = value;
			}
		}

		public SectionHost Host
		{
			get
			{
				return this.host;
			}
			set
			{
				this.host = value;
			}
		}

		public bool IsExpanded
		{
			get
			{
				return this.expanded;
			}
		}

		public Section(SectionHost host)
		{
			this.host = host;
			this.items = new List<SectionItem>();
		}

		public Section(SectionHost host, List<SectionItem> items)
		{
			this.host = host;
			this.items = items;
		}

		private void BuildLayout()
		{
			this.host.ActiveSection = this;
			foreach (SectionItem item in this.items)
			{
				item.Section = this;
			}
			this.container = new FlowLayoutPanel
			{
				FlowDirection = FlowDirection.TopDown,
				AutoSize = true,
				AutoSizeMode = AutoSizeMode.GrowAndShrink,
				Margin = new Padding(0),
				Padding = new Padding(0)
			};
			this.itemsPanel = new FlowLayoutPanel
			{
				FlowDirection = FlowDirection.TopDown,
				AutoSize = true,
				AutoSizeMode = AutoSizeMode.GrowAndShrink,
				Margin = new Padding(0),
				Padding = new Padding(0),
				Left = 0,
				Visible = true
			};
			LabeledDivider newDivider = new LabeledDivider();
			newDivider.TextGap = 0;
			newDivider.LineColor = this.headerColor;
			newDivider.Height = this.headerHeight;
			newDivider.LineThickness = this.headerHeight;
			newDivider.Margin = new Padding(0);
			newDivider.Padding = new Padding(0);
			newDivider.Top = 0;
			newDivider.Left = 0;
			newDivider.Width = 10;
			this.divider = newDivider;
			this.container.Controls.Add(this.divider);
		}

		public void AddItem(SectionItem item)
		{
			item.Section = this;
			this.items.Add(item);
			if (this.expanded)
			{
				this.expanded = false;
				this.Expand();
			}
		}

		public SectionItem GetItem(int index)
		{
			return this.items[index];
		}

		public int ItemCount()
		{
			return this.items.Count;
		}

		public void Expand()
		{
			if (this.expanded)
			{
				return;
			}
			this.itemsPanel.Controls.Clear();
			this.itemsPanel.Visible = true;
			foreach (SectionItem item in this.items)
			{
				this.itemsPanel.Controls.Add(item.GetControl());
			}
			this.expanded = true;
			this.host.SetExpanded(this.expanded);
		}

		public void Collapse()
		{
			if (!this.expanded)
			{
				return;
			}
			this.itemsPanel.Controls.Clear();
			this.itemsPanel.Visible = false;
			this.expanded = false;
			this.host.SetExpanded(this.expanded);
		}

		public Control Render(bool showDivider = true)
		{
			this.BuildLayout();
			Control control = this.host.GetView();
			this.container.Controls.Add(control);
			this.divider.Width = control.ClientSize.Width;
			this.divider.Visible = showDivider;
			this.divider.Invalidate();
			this.container.Controls.Add(this.itemsPanel);
			return this.container;
		}

		public void Toggle()
		{
			if (this.expanded)
			{
				this.Collapse();
				this.manager.SelectedSection = null;
				return;
			}
			this.Expand();
			this.manager.SelectedSection = this;
		}

		public void SelectItem(SectionItem item)
		{
			this.selected = true;
			this.manager.SelectedItem = item;
		}

		public int IndexOfItem(SectionItem item)
		{
			return this.items.IndexOf(item);
		}

		public int IndexInManager()
		{
			return this.manager.IndexOfSection(this);
		}
	}
}
