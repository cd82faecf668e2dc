namespace MelreRel.Wpf.Styles;

/// <summary>
/// The colour themes; each has its own resource set in AvailableThemeResources.
/// </summary>
public enum ThemeType
{
    Light,
    Dark
}
