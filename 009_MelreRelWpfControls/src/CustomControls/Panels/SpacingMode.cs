/*
 * Where a panel adds spacing: nowhere, everywhere, between items, or at ends.
 */
namespace MelreRel.Wpf.Controls.CustomControls.Panels
{
    public enum SpacingMode
    {
        None,
        Uniform,
        BetweenItemsOnly,
        StartAndEndOnly
    }
}
