/*
 * WPF user control code-behind that loads its XAML-defined content when constructed.
 */
using System.Windows.Controls;

namespace MelreRel.CommonControls.UI.ItemsSelection;

public partial class SimpleMultiSelectionUserControl : UserControl
{
    public SimpleMultiSelectionUserControl()
    {
        InitializeComponent();
    }
}
