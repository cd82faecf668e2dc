namespace MelreRel.Wpf.Styles;

/// <summary>
/// Resources of the light theme (ThemeType.Light).
/// </summary>
public class LightTheme : IThemeResources
{
}
