namespace App.CaptureCrypto
{
	using System;
	using System.Windows.Forms;

	internal abstract class SectionItem
	{
		protected int width = 250;
		protected int height = 60;

		protected Control itemControl;

		public int Height
		{
			get
			{
				return this.height;
			}
			set
			{
				this.height = value;
				this.Refresh();
			}
		}

		public int Width
		{
			get
			{
				return this.width;
			}
			set
			{
				this.width = value;
				this.Refresh();
			}
		}

		public Section Section
		{
			get
			{
				return this.section;
			}
			set
			{
				this.section = value;
			}
		}

		protected bool isSelected;
		public bool IsSelected
		{
			get
			{
				return this.isSelected;
			}
			set
			{
				if (value)
				{
					this.Select();
				}
				else
				{
					this.Deselect();
				}
				this.isSelected = value;
			}
		}

		protected Section section;

		protected EventHandler onSelected;

		public abstract Control BuildControl();

		public abstract void Refresh();

		public abstract void ApplyState(bool selected);

		public Control GetControl()
		{
			this.itemControl = this.BuildControl();
			return this.itemControl;
		}

		public virtual void Select()
		{
			this.ApplyState(true);
			this.Refresh();
			this.section.SelectItem(this);
			if (this.onSelected != null)
			{
				this.onSelected(this, null);
			}
		}

		public virtual void Deselect()
		{
			this.ApplyState(false);
			this.Refresh();
			this.section.IsSelected = false;
		}

		public int GetIndex()
		{
			return this.section.IndexOfItem(this);
		}

		public Control CurrentControl()
		{
			return this.itemControl;
		}
	}
}
