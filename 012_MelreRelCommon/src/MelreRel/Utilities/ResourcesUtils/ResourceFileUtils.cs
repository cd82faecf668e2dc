using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Resources;

namespace MelreRel.Utilities.ResourcesUtils
{
    /// <summary>
    /// Reads .resx files at run time.
    /// </summary>
    public static class ResourceFileUtils
    {
        /// <summary>
        /// All entries of the .resx file <paramref name="resxPath"/>, name to value (strings as
        /// string, images as Bitmap, ...). File references are resolved from the file's folder.
        /// An empty dictionary when the file does not exist.
        /// </summary>
        public static Dictionary<string, object> GetResources(string resxPath)
        {
            var resources = new Dictionary<string, object>();
            if (!File.Exists(resxPath))
            {
                return resources;
            }

            using (var reader = new ResXResourceReader(resxPath))
            {
                reader.BasePath = Path.GetDirectoryName(Path.GetFullPath(resxPath));
                foreach (DictionaryEntry entry in reader)
                {
                    resources[(string)entry.Key] = entry.Value;
                }
            }

            return resources;
        }
    }
}
