using System;
using System.IO;

namespace MelreRel.Utilities.AppDomainUtils
{
    /// <summary>
    /// Files in the per-user data folder set up by <see cref="ConfigAppDomain.InitAppDomain"/>:
    /// the sub-product folder, or the product folder when there is none.
    /// </summary>
    public static class ApplicationData
    {
        /// <summary>
        /// Full path of <paramref name="fileName"/> in the per-user data folder.
        /// </summary>
        public static string GetFilePath(string fileName)
        {
            string folder = ConfigAppDomain.SubProductDataFolder ?? ConfigAppDomain.ProductDataFolder;
            if (folder == null)
            {
                throw new InvalidOperationException("The application data folder is not set up: ConfigAppDomain.InitAppDomain has not been called.");
            }

            return Path.Combine(folder, fileName);
        }

        /// <summary>
        /// Reads an object of <paramref name="type"/> from the XML file <paramref name="fileName"/>
        /// of the per-user data folder; null on failure.
        /// </summary>
        public static object DeserializeXml(Type type, string fileName)
        {
            return SerializationUtils.Serializer.DeserializeXml(type, GetFilePath(fileName), false, false);
        }
    }
}
