/*
 * WPF user control whose content comes from its paired XAML markup.
 */
using System.Windows.Controls;

namespace MelreRel.BimTreeCore.UI.Model
{
    public partial class NavigationTreeView : UserControl
    {
        public NavigationTreeView()
        {
            // Builds the XAML-defined elements; named fields stay null until this runs.
            InitializeComponent();
        }
    }
}
