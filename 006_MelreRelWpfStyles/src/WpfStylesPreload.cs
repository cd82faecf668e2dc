namespace MelreRel.Wpf.Styles;

/// <summary>
/// Constructed by MelreRel.Wpf.Preload.Preloader so that this assembly loads at start-up.
/// </summary>
public class WpfStylesPreload
{
}
