using System.Diagnostics;
using System.IO;
using System.Reflection;
using Autodesk.Revit.DB;

namespace MelreRel.Revit.Extentions.Utilities
{
    public static class ProgramData
    {
        /// <summary>Opens a data file that ships beside the assembly with the program the system gives it.</summary>
        public static void OpenFile(Assembly assembly, Document doc, string fileName)
        {
            string path = Path.Combine(Path.GetDirectoryName(assembly.Location), fileName);
            if (!File.Exists(path)) throw new FileNotFoundException("The data file does not exist.", path);
            Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
        }
    }
}
