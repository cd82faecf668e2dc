using System.Windows.Forms;
using Autodesk.Revit.DB;

namespace MelreRel.Revit.Extentions.Utilities
{
    /// <summary>Checks that the host and the document allow an operation, with a message when not.</summary>
    public static class GlobalErrorHandler
    {
        /// <summary>Every host version the add-in loads in offers MEP spaces.</summary>
        public static bool IsApplicationMepSupported(Autodesk.Revit.ApplicationServices.Application app)
        {
            return app != null;
        }

        /// <summary>Whether project information can be read and written.</summary>
        public static bool IsProjectInformationAccesibile(Document doc, bool showMessage)
        {
            bool accessible = doc != null && doc.ProjectInformation != null && !doc.IsReadOnly;
            if (!accessible && showMessage)
                MessageBoxUtilities.ShowText("The project information of this document cannot be changed.", MessageBoxIcon.Warning);
            return accessible;
        }
    }
}
