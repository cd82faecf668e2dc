using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace MelreRel.Utilities
{
    /// <summary>
    /// Serialisation helpers.
    /// </summary>
    public static class SerializationUtils
    {
        /// <summary>
        /// XML serialisation through <see cref="XmlSerializer"/>.
        /// </summary>
        public static class Serializer
        {
            /// <summary>
            /// Reads an object of <paramref name="type"/> from the XML file <paramref name="filePath"/>.
            /// Returns null on failure (missing file, bad content); <paramref name="showError"/> also
            /// shows the failure in a message box, <paramref name="throwError"/> rethrows it instead.
            /// </summary>
            public static object DeserializeXml(Type type, string filePath, bool showError, bool throwError)
            {
                try
                {
                    using (FileStream stream = File.OpenRead(filePath))
                    {
                        return new XmlSerializer(type).Deserialize(stream);
                    }
                }
                catch (Exception ex)
                {
                    if (throwError)
                    {
                        throw;
                    }
                    if (showError)
                    {
                        MessageBox.Show(filePath + Environment.NewLine + ex.Message, "Error",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    return null;
                }
            }
        }
    }
}
