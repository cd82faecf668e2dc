using System.Windows;
using System.Windows.Controls;

namespace MelreRel.Wpf.Styles.CustomTemplates.LayoutTemplate;

/// <summary>
/// Interaction logic for MainLayoutGrid.xaml
/// </summary>
public partial class MainLayoutGrid : UserControl
{
    public MainLayoutGrid()
    {
        // Loads the XAML markup; without it the control renders empty.
        InitializeComponent();
    }
}
