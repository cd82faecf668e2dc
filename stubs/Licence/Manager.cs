// Stand-in for the maker's licence manager (Ac.Products.Licence.Manager), the licence-server side
// that cannot be had here: it checks licences against a server that always refuses, and shows the
// About box with the licence state "not licensed".
using System;
using System.Text;
using System.Windows.Forms;

namespace Ac.Products.Licence
{
    public static class Manager
    {
        /// <summary>
        /// Whether the component of the installed package is licensed. The stand-in's licence
        /// server refuses every request.
        /// </summary>
        public static bool CheckLicence(Package package, InstalledPackageBase installedPackage, string componentId)
        {
            return false;
        }

        /// <summary>
        /// Shows the About box: product name, version of the add-in, licence state and the extra
        /// text. The stand-in has no licence dialog, so no licence button is shown.
        /// </summary>
        public static void ShowAboutInfo(InstalledPackageBase installed, Package package, string componentId, string extraText, bool showLicenceButton)
        {
            string displayName = package?.Components.GetComponent(componentId)?.DisplayName;
            if (string.IsNullOrEmpty(displayName)) displayName = componentId;

            StringBuilder text = new StringBuilder();
            text.AppendLine(displayName);
            text.AppendLine("Version " + (installed?.Version?.ToString() ?? "unknown"));
            text.AppendLine("Licence: not licensed");
            if (!string.IsNullOrEmpty(extraText))
            {
                text.AppendLine();
                text.AppendLine(extraText);
            }

            MessageBox.Show(text.ToString(), "About " + displayName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
