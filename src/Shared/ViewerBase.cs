/*
 * Base for the content viewers: the constructor keeps the display context and calls BuildControls,
 * so controls exist before any subclass constructor body runs.
 */
using System.Windows.Forms;

namespace Shared
{
    abstract class ViewerBase
    {
        protected IDisplayInfo context;
        public ViewerBase(IDisplayInfo display)
        {
            context = display;
            BuildControls();
        }

        protected abstract void BuildControls();
        public abstract Control GetControl();

        public abstract void Resize(int width, int height);
        public abstract void Load(QuizItem item);
        public abstract void Release();
    }
}
