using System.Drawing;
using System.Windows.Forms;

namespace MelreRel.Utilities
{
    /// <summary>
    /// Helpers for WinForms forms.
    /// </summary>
    public static class FormUtilities
    {
        /// <summary>
        /// Top-left point that opens <paramref name="form"/> at the mouse pointer, moved as little
        /// as needed to keep the whole form inside the working area of the pointer's screen.
        /// </summary>
        public static Point GetFormLocationByMouse(Form form)
        {
            Point mouse = Cursor.Position;
            Rectangle area = Screen.FromPoint(mouse).WorkingArea;

            int x = System.Math.Max(area.Left, System.Math.Min(mouse.X, area.Right - form.Width));
            int y = System.Math.Max(area.Top, System.Math.Min(mouse.Y, area.Bottom - form.Height));

            return new Point(x, y);
        }
    }
}
