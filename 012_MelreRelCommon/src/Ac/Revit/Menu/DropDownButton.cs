using System.Drawing;
using Autodesk.Revit.UI;

namespace Ac.Revit.Menu
{
    /// <summary>
    /// A drop-down (pulldown) button on a ribbon panel whose items run external commands.
    /// </summary>
    public class DropDownButton
    {
        private Image _largeImage;

        /// <summary>
        /// Adds a pulldown button with this name and text to the panel.
        /// </summary>
        public DropDownButton(RibbonPanel panel, string name, string text)
        {
            Button = (PulldownButton)panel.AddItem(new PulldownButtonData(name, text));
        }

        /// <summary>The ribbon's pulldown button.</summary>
        public PulldownButton Button { get; }

        /// <summary>The button's 32x32 image, also set on the pulldown button.</summary>
        public Image LargeImage
        {
            get => _largeImage;
            set
            {
                _largeImage = value;
                Button.LargeImage = value;
            }
        }

        /// <summary>
        /// Adds an item that runs the command class of the assembly at assemblyPath.
        /// </summary>
        public PushButton AddPushButton(string name, string text, string assemblyPath, string className, Image image)
        {
            PushButtonData data = new PushButtonData(name, text, assemblyPath, className) { LargeImage = image };
            return Button.AddPushButton(data);
        }
    }
}
