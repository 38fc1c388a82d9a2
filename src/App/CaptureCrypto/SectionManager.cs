namespace App.CaptureCrypto
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;

	internal class SectionManager
	{
		private FlowLayoutPanel panel;
		private List<Section> sections;
		public List<Section> Sections
		{
			get
			{
				return this.sections;
			}
		}

		public Section SelectedSection
		{
			get
			{
				return this.selectedSection;
			}
			set
			{
				if (!this.IsLocked && this.selectedSection != null && !this.selectedSection.Equals(value))
				{
					this.selectedSection.Collapse();
				}
				this.selectedSection = value;
			}
		}

		private Section selectedSection;
		public SectionItem SelectedItem
		{
			get
			{
				return this.selectedItem;
			}
			set
			{
				if (this.selectedItem != null && !this.selectedItem.Equals(value))
				{
					this.selectedItem.Deselect();
				}
				this.selectedItem = value;
			}
		}

		private SectionItem selectedItem;
		public bool IsLocked
		{
			get
			{
				return this.isLocked;
			}
			set
			{
				this.isLocked = value;
			}
		}

		private bool isLocked = false;
		public SectionManager()
		{
			this.sections = new List<Section>();
			this.Initialize();
		}

		public SectionManager(List<Section> sections)
		{
			this.sections = sections;
			this.Initialize();
		}

		private void Initialize()
		{
			foreach (Section section in this.sections)
			{
				section.Manager = this;
			}
			this.panel = new FlowLayoutPanel
			{
				FlowDirection = FlowDirection.TopDown,
				AutoSize = true,
				AutoSizeMode = AutoSizeMode.GrowAndShrink,
				Margin = new Padding(0),
				Padding = new Padding(0)
			};
		}

		public void AddSection(Section section)
		{
			section.Manager = this;
			this.sections.Add(section);
			this.RefreshPanel();
		}

		public void RefreshPanel()
		{
			this.panel.Controls.Clear();
			int index = 0;
			foreach (Section section in this.sections)
			{
				this.panel.Controls.Add(section.Render(index != 0));
				index++;
			}
		}

		public void ClearPanel()
		{
			this.panel.Controls.Clear();
		}

		public Control GetPanel()
		{
			this.RefreshPanel();
			return this.panel;
		}

		public int GetSelectedItemIndex()
		{
			if (this.selectedItem == null)
			{
				return -1;
			}
			return this.selectedItem.GetIndex();
		}

		public int GetSelectedSectionIndex()
		{
			if (this.selectedItem == null)
			{
				return -1;
			}
			return this.sections.IndexOf(this.selectedItem.Section);
		}

		public int IndexOfSection(Section section)
		{
			return this.sections.IndexOf(section);
		}
	}
}
