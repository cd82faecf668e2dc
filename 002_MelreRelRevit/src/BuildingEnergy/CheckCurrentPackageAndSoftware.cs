/*
 * Checks that the current package and component information can be read at run time. On any
 * failure it tells the user to reinstall, shows the exception and returns false.
 */
using System;
using System.Windows.Forms;
using Ac.Products;
using Ac.Products.Licence;
using Ac.Gui.Forms;

namespace MelreRel.Revit.BuildingEnergy
{
    class CheckCurrentPackageAndSoftware
    {
        public static bool Check()
        {
            try
            {
                // Only whether these four reads throw matters; the values are not kept.
                var meh1 = CurrentPackage.Package.Definition.Id;
                var meh2 = CurrentPackage.InstalledPackage.Id;
                var meh3 = CurrentComponent.Component.Definition.Id;
                var meh4 = CurrentComponent.InstalledComponent.Id;
                return true;
            }
            catch (Exception meh5)
            {
                MessageBox.Show("Unable to load product information." + Environment.NewLine + "Please try to reinstall this product.");
                ExceptionHandler.Show(meh5);
                return false;
            }
        }
    }
}
