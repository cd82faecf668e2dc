/*
 * Two scroll orientations for panels: vertical or horizontal.
 */
namespace MelreRel.Wpf.Controls.CustomControls.Panels
{
    public enum ScrollDirection
    {
        Vertical,
        Horizontal
    }
}
