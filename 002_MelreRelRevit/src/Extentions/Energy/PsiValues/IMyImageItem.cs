/*
 * Contract for a list item that exposes a key, display text, a large bitmap and a visibility flag,
 * all read-write.
 */
using System;

using System.Drawing;
using System.Windows.Forms;

namespace MelreRel.Revit.Extentions.Energy.PsiValues
{
    public interface IMyImageItem
    {
        String ListItemKey { get; set; }

        String ListItemText { get; set; }

        Bitmap ListItemLargeImage { get; set; }

        Boolean ListItemVisible { get; set; }
    }
}
