namespace MelreRel.Wpf.Styles;

/// <summary>
/// Resources shared by every theme.
/// </summary>
public class CommonTheme : IThemeResources
{
}
