using System.Windows.Forms;

namespace PelreLia.Gui
{
    /// <summary>
    /// Switches controls to GDI text rendering (TextRenderer) instead of the GDI+ compatible mode.
    /// </summary>
    public static class GuiDisableCompatibleTextRendering
    {
        /// <summary>
        /// Sets UseCompatibleTextRendering = false on every button, check box, radio button, label,
        /// link label and group box below <paramref name="control"/> (and on the control itself).
        /// </summary>
        public static void Run(Control control)
        {
            if (control is ButtonBase buttonBase)
            {
                buttonBase.UseCompatibleTextRendering = false;
            }
            else if (control is Label label)
            {
                label.UseCompatibleTextRendering = false;
            }
            else if (control is GroupBox groupBox)
            {
                groupBox.UseCompatibleTextRendering = false;
            }

            foreach (Control child in control.Controls)
            {
                Run(child);
            }
        }
    }
}
