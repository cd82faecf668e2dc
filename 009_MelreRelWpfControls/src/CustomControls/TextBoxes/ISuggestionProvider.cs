/*
 * Contract that returns suggestion items for a filter string as an untyped sequence.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace MelreRel.Wpf.Controls.CustomControls.TextBoxes
{
    public interface ISuggestionProvider
    {
        IEnumerable GetSuggestions(string filter);
    }
}
