/*
 * WPF user control whose only code-behind work is loading its XAML-defined content.
 */
using System.Windows.Controls;

namespace MelreRel.CommonControls.UI.ItemsMapping
{
    public partial class ItemsMappingDgvView : UserControl
    {
        public ItemsMappingDgvView()
        {
            InitializeComponent();
        }
    }
}
