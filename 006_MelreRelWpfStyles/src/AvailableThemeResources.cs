/*
 * Builds one common resource set and a lookup of per-theme resource sets, filled with light and
 * dark entries on construction.
 */
#region

using System.Collections.Generic;

#endregion

namespace MelreRel.Wpf.Styles;

internal class AvailableThemeResources
{
    public AvailableThemeResources()
    {
        CommonResources = new CommonTheme();

        // The property initializer creates the dictionary before this body runs; Add throws if a
        // theme key is already present.
        ThemesResources.Add(ThemeType.Light, new LightTheme());

        ThemesResources.Add(ThemeType.Dark, new DarkTheme());
    }


    public IThemeResources CommonResources { get; set; }


    public Dictionary<ThemeType, IThemeResources> ThemesResources { get; set; } = new();
}
