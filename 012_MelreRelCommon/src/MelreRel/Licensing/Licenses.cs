using System;
using System.Windows.Forms;

namespace MelreRel.Licensing
{
    /// <summary>
    /// Runs tools under licence protection: a tool checks its licence first, and a refusal stops it
    /// and is shown to the user.
    /// </summary>
    public static class Licenses
    {
        /// <summary>
        /// Asks the licence manager whether Building Energy is licensed. The add-in sets it at
        /// start-up (the manager's assembly references this one, so it cannot be called directly);
        /// while it is not set, the check refuses.
        /// </summary>
        public static Func<bool> BuildingEnergyLicenceCheck;

        /// <summary>
        /// Runs the tool. A licence refusal thrown inside it ends the tool and is shown in a
        /// message box; other exceptions pass through.
        /// </summary>
        public static void LaunchProtectedTool(Action tool)
        {
            try
            {
                tool();
            }
            catch (LicenceException ex)
            {
                MessageBox.Show(ex.Message, "Licence", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Throws a LicenceException unless the licence manager confirms a Building Energy licence.
        /// </summary>
        public static void CheckForBuildingEnergyLicense()
        {
            Func<bool> check = BuildingEnergyLicenceCheck;
            if (check == null || !check())
                throw new LicenceException("No valid licence for Building Energy was found. The command cannot run.");
        }
    }
}
