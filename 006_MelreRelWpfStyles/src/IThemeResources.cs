namespace MelreRel.Wpf.Styles;

/// <summary>
/// One set of theme resources: the common set, or the set of one ThemeType.
/// </summary>
public interface IThemeResources
{
}
