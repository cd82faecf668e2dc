namespace MelreRel.Wpf.Controls
{
    /// <summary>
    /// Constructed by MelreRel.Wpf.Preload.Preloader so that this assembly loads at start-up.
    /// </summary>
    public class Preload
    {
    }
}
