namespace App.CaptureCrypto
{
	using System.Windows.Forms;

	internal abstract class SectionHost
	{
		protected int width = 250;
		protected int height = 60;

		protected Control currentControl;

		public abstract Control CreateView();

		public abstract void Invalidate();

		public abstract void SetExpanded(bool expanded);

		public Section ActiveSection
		{
			get
			{
				return this.activeSection;
			}
			set
			{
				this.activeSection = value;
			}
		}

		public int Height
		{
			get
			{
				return this.height;
			}
			set
			{
				this.height = value;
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
			}
		}

		private Section activeSection;
		protected bool isOpen;
		public bool IsOpen
		{
			get
			{
				return this.isOpen;
			}
		}

		public Control GetView()
		{
			this.currentControl = this.CreateView();
			return this.currentControl;
		}

		protected virtual void OnToggle()
		{
			this.activeSection.Toggle();
		}
	}
}
