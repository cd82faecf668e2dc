namespace MelreRel.ProgressBar
{
    /// <summary>
    /// Shortcuts over <see cref="Progress"/>.
    /// </summary>
    public static class ProgressUtilities
    {
        /// <summary>
        /// Shows the progress window again (with the last title, marquee, no Cancel button) and
        /// sets its status.
        /// </summary>
        public static void Show(string status)
        {
            Progress.Show(Progress.LastTitle, true, false);
            Progress.SetStatus(status);
        }
    }
}
