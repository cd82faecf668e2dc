// Stand-in for the Revit API (Autodesk.Revit.ApplicationServices), the host program: the
// application that opens documents and shared-parameter files.
using System.IO;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.ApplicationServices
{
    public class Application
    {
        public string VersionNumber { get; set; } = "2025";
        public string VersionName => "Autodesk Revit " + VersionNumber;
        public string Language { get; set; } = "English_USA";

        /// <summary>Path of the shared-parameter file the application uses.</summary>
        public string SharedParametersFilename { get; set; } = "";

        public Creation.Application Create { get; } = new Creation.Application();

        public Document NewProjectDocument(UnitSystem unitSystem) => new Document(this, unitSystem);

        /// <summary>The shared-parameter file named by SharedParametersFilename; null when there is none.</summary>
        public DefinitionFile OpenSharedParameterFile()
        {
            if (string.IsNullOrEmpty(SharedParametersFilename) || !File.Exists(SharedParametersFilename)) return null;
            return DefinitionFile.Open(SharedParametersFilename);
        }
    }
}
