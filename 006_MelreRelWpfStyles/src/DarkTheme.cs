namespace MelreRel.Wpf.Styles;

/// <summary>
/// Resources of the dark theme (ThemeType.Dark).
/// </summary>
public class DarkTheme : IThemeResources
{
}
