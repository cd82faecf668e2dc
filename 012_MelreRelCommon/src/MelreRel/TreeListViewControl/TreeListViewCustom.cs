namespace MelreRel.TreeListViewControl
{
    /// <summary>
    /// Tree list view; only its nested behaviour is constructed (by MelreRel.Wpf.Preload.Preloader,
    /// to load this assembly).
    /// </summary>
    public class TreeListViewCustom
    {
        /// <summary>
        /// Behaviour reacting to text changes in the tree list view.
        /// </summary>
        public class TextChangedBehavior
        {
        }
    }
}
