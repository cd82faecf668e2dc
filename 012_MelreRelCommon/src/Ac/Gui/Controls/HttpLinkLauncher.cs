using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Ac.Gui.Controls
{
    /// <summary>
    /// Opens web links.
    /// </summary>
    public static class HttpLinkLauncher
    {
        /// <summary>
        /// Opens <paramref name="url"/> in the default browser; a failure is shown in a message box.
        /// </summary>
        public static void OpenLink(string url)
        {
            try
            {
                // Mono's shell execution does not hand URLs on to the desktop; xdg-open does.
                if (Environment.OSVersion.Platform == PlatformID.Unix)
                    Process.Start(new ProcessStartInfo("xdg-open", "\"" + url + "\"") { UseShellExecute = false });
                else
                    Process.Start(url);
            }
            catch (Exception ex)
            {
                MessageBox.Show("The link could not be opened:" + Environment.NewLine + url +
                    Environment.NewLine + Environment.NewLine + ex.Message,
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
