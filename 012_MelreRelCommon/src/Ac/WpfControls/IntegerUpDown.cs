namespace Ac.WpfControls
{
    /// <summary>
    /// Integer spin box; only constructed (by MelreRel.Wpf.Preload.Preloader, to load this assembly).
    /// </summary>
    public class IntegerUpDown
    {
    }
}
