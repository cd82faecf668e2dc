using System.Windows;

namespace MelreRel.Wpf.Controls
{
    /// <summary>
    /// The dictionary behind SharedResources.
    /// </summary>
    internal partial class SharedResourceDictionary : ResourceDictionary
    {
        public SharedResourceDictionary()
        {
            InitializeComponent();
        }
    }
}
