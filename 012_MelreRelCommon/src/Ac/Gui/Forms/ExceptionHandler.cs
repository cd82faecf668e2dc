using System;
using System.Windows.Forms;

namespace Ac.Gui.Forms
{
    /// <summary>
    /// Reports an unexpected exception to the user.
    /// </summary>
    public static class ExceptionHandler
    {
        /// <summary>
        /// Shows the exception (message, inner exceptions and stack trace) in an error message box.
        /// </summary>
        public static void Show(Exception ex)
        {
            MessageBox.Show(ex.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
