using System.Windows.Forms;
using MelreRel.ProgressBar;
using MelreRel.Utilities.AppDomainUtils;

namespace MelreRel.Revit.Extentions.Utilities
{
    public static class MessageBoxUtilities
    {
        /// <summary>Hides the progress window first, then shows the text under the product's name.</summary>
        public static void ShowText(string text, MessageBoxIcon icon)
        {
            Progress.Hide();
            MessageBox.Show(text, ConfigAppDomain.DisplayName ?? "", MessageBoxButtons.OK, icon);
        }
    }
}
