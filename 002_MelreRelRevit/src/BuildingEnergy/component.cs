/*
 * Identifies this component by a fixed id and, on first use, loads the product package, its
 * installed counterpart and the matching component records into static fields, throwing if any
 * lookup returns null. CurrentComponent's static constructor reads CurrentPackage, so the package
 * is always loaded before the component is looked up. A failure in either surfaces as a type
 * initialization exception on first access. The file also sets the main dropdown button's large
 * image, preferring a file named by the component's ImageFileName parameter and optionally adding
 * the recommended-update overlay, and offers a licence check over the loaded package.
 */
using System.Drawing.Drawing2D;

namespace MelreRel.Revit.BuildingEnergy
{
  #region Using Directives

  using System;
  using System.IO;
  using System.Reflection;
  using System.Drawing;
  using System.Windows.Forms;
  using Ac.Revit.Menu;

  #endregion

  internal class CurrentComponentId
  {
    #region Constructors

    public CurrentComponentId()
    {
    }

    #endregion

    #region Public Fields

    /// <summary>
    /// Key used for the component lookup, the installed component lookup and the licence check.
    /// </summary>
    public static string Id = "4D23753A-0623-4B31-9364-D0C2FA6FD2BD";

    #endregion
  }

  internal class CurrentComponent
  {
    #region Public Fields

    public static Ac.Products.Component Component;
    public static Ac.Products.InstalledComponent InstalledComponent;

    #endregion

    #region Constructors

    static CurrentComponent()
    {
      if(CurrentPackage.Package == null) {
        throw new System.Exception("Failed to load product information for software '"+CurrentComponentId.Id+"')");
      }

      Component = CurrentPackage.Package.Components.GetComponent(CurrentComponentId.Id);
      if(Component == null) {
        throw new System.Exception("Software '"+CurrentComponentId.Id+"' not found in product '"+CurrentPackage.Package.Definition.Id+"')");
      }

      if(CurrentPackage.InstalledPackage == null) {
        throw new System.Exception("Failed to load installed product information for software '"+CurrentComponentId.Id+"')");
      }

      InstalledComponent = CurrentPackage.InstalledPackage.InstalledComponents.GetInstalledComponent(
        CurrentComponentId.Id);
      if(InstalledComponent == null) {
        throw new System.Exception("Installed Software '"+CurrentComponentId.Id+"' not found in product '"+
          CurrentPackage.InstalledPackage.Id+"')");
      }
    }
    #endregion

    #region Public Methods

    internal static void SetBitmapForMainButton(DropDownButton mainButton, bool update)
    {
      // The built-in image is assigned first so it stays in place when the parameter is missing,
      // the file is absent or loading throws.
      mainButton.LargeImage = global::MelreRel.Revit.BuildingEnergy.Properties.Resources.BE_32x32;

      try {
        var currentDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

        string strFile = Component.Parameters.GetValue("ImageFileName");
        if(strFile != null) {
          // The file name is resolved against the folder holding this assembly, so a value of
          // "be.png" becomes that folder plus "be.png".
          string imagePath = Path.Combine(currentDirectory, strFile);

          if(File.Exists(imagePath)) {
            Bitmap bitmap = new Bitmap(imagePath);
            mainButton.LargeImage = bitmap;
          }
        }

      } catch {
      }

      if(update) {
        try{
          Image image = mainButton.LargeImage; ;
          // Passed by reference so the helper can hand back a different image; a fresh bitmap copy
          // of the result is then assigned to the button.
          MelreRel.Utilities.ImageUtils.AddUpdateImage(ref image, MelreRel.Revit.BuildingEnergy.Properties.Resources.RecommendedUpdate32);

          Image previous = mainButton.LargeImage;
          mainButton.LargeImage = new Bitmap(image);
          // The replaced image, which may hold its file open, and the marked one are no longer shown.
          previous.Dispose();
          image.Dispose();

        } catch {
        }
      }

    }

    #endregion
  }

  internal class CurrentPackage
  {
    #region Public Fields

    public static Ac.Products.Package Package;
    public static Ac.Products.InstalledPackageBase InstalledPackage;

    public static bool CheckLicence()
    {
      return Ac.Products.Licence.Manager.CheckLicence(Package, InstalledPackage, CurrentComponentId.Id);
    }

    #endregion

    #region Constructors

    static CurrentPackage()
    {
      Package = Ac.Products.Package.Load();
      if(Package == null) {
        throw new System.Exception("Failed to load product information for software '"+CurrentComponentId.Id+"')");
      }

      // Resolved from the loaded package together with the path of this assembly.
      InstalledPackage = Ac.Products.InstalledPackageAnalizer.GetInstalledPackage(Package,
        Assembly.GetExecutingAssembly().Location);
      if(InstalledPackage == null) {
        throw new System.Exception("Failed to load installed product information for software '"+CurrentComponentId.Id+"')");
      }
    }

    #endregion
  }

}
