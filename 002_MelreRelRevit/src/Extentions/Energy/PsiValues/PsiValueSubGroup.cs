/*
 * A psi value subgroup as a list item carrying a number, a wall type id and energy group text. It
 * keeps two lists of energy categories, and the subclasses add the numeric tables.
 */
using System.Collections.Generic;
using System.Drawing;

namespace MelreRel.Revit.Extentions.Energy.PsiValues
{
    /// <summary>
    /// Energy.Extentions
    /// </summary>
    public abstract class PsiValueSubGroup : IMyImageItem
    {
        public string Nr;
        public int WallTypeId;
        public string EnergyGroups;

        public bool IsAvailable;

        #region IMyImageItem

        string _ListItemKey;
        public string ListItemKey { get => _ListItemKey; set => _ListItemKey = value; }

        Bitmap _ListItemLargeImage;
        public Bitmap ListItemLargeImage { get => _ListItemLargeImage; set => _ListItemLargeImage = value; }

        string _ListItemText;
        public string ListItemText { get => _ListItemText; set => _ListItemText = value; }

        /// <summary>
        /// It reads and writes IsAvailable, so availability and list visibility are one flag.
        /// </summary>
        public bool ListItemVisible { get => IsAvailable; set => IsAvailable = value; }

        #endregion

        public List<TextWithFilter> EnergyCats = new List<TextWithFilter>();
        public List<TextWithFilter> FilteredByEnergyCats = new List<TextWithFilter>();
    }
}
