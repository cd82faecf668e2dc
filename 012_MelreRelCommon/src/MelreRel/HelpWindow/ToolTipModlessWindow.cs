namespace MelreRel.HelpWindow
{
    /// <summary>
    /// Modeless help tool-tip window; only its nested item is constructed (by
    /// MelreRel.Wpf.Preload.Preloader, to load this assembly).
    /// </summary>
    public class ToolTipModlessWindow
    {
        /// <summary>
        /// One entry of the help window.
        /// </summary>
        public class HelpItem
        {
        }
    }
}
