using System.Windows.Forms;

namespace MelreRel.Utilities.Extensions
{
    /// <summary>
    /// Extensions of tool strip and menu item collections.
    /// </summary>
    public static class ToolStripItemCollectionExtensions
    {
        /// <summary>
        /// Index of the first separator in <paramref name="items"/>; -1 when there is none.
        /// </summary>
        public static int GetFirstMenuSeparatorIndex(this ToolStripItemCollection items)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i] is ToolStripSeparator)
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
