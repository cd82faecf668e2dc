/*
 * Chooses which side of a text box its icon sits on.
 */
namespace MelreRel.Wpf.Controls.CustomControls.TextBoxes
{
    public enum IconPlacement
    {
        Left,
        Right
    }
}
