using System.Windows.Forms;

namespace MelreRel.Utilities
{
    /// <summary>
    /// Helpers for WinForms control trees.
    /// </summary>
    public static class GuiControlUtils
    {
        /// <summary>
        /// The first control named <paramref name="name"/> among <paramref name="controls"/> and
        /// their children (depth first); null when there is none.
        /// </summary>
        public static Control GetControlByName(Control.ControlCollection controls, string name)
        {
            foreach (Control control in controls)
            {
                if (control.Name == name)
                {
                    return control;
                }

                Control found = GetControlByName(control.Controls, name);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }
    }
}
