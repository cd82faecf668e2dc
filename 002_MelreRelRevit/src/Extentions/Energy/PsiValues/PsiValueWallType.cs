/*
 * A wall type shown as an image list item, identified by an integer id.
 */
using System.Drawing;

namespace MelreRel.Revit.Extentions.Energy.PsiValues
{
    /// <summary>
    /// Energy.Extentions
    /// </summary>
    public class PsiValueWallType : IMyImageItem
    {
        public int Id;

        #region IMyImageItem

        string _ListItemKey;
        public string ListItemKey { get => _ListItemKey; set => _ListItemKey = value; }

        Bitmap _ListItemLargeImage;
        public Bitmap ListItemLargeImage { get => _ListItemLargeImage; set => _ListItemLargeImage = value; }

        string _ListItemText;
        public string ListItemText { get => _ListItemText; set => _ListItemText = value; }

        /// <summary>
        /// Hidden by default; GetWallTypes in SelectPsiValue sets each wall type it builds to
        /// visible.
        /// </summary>
        bool _ListItemVisible = false;
        public bool ListItemVisible { get => _ListItemVisible; set => _ListItemVisible = value; }

        #endregion
    }
}
