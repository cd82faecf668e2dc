using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace Ac.Products
{
    /// <summary>
    /// A product as its manifest describes it: the package id and its components (software), each
    /// with a display name, a library folder and named parameters.
    /// </summary>
    /// <remarks>
    /// The manifest is Product.xml in the folder of the add-in assembly that calls Load:
    /// <code>
    /// &lt;Package Id="..."&gt;
    ///   &lt;Component Id="..." DisplayName="..." LibraryLocation="folder relative to the add-in"&gt;
    ///     &lt;Parameter Name="..." Value="..." /&gt;
    ///   &lt;/Component&gt;
    /// &lt;/Package&gt;
    /// </code>
    /// LibraryLocation and the parameters are optional.
    /// </remarks>
    public class Package
    {
        /// <summary>File name of the manifest beside the add-in assembly.</summary>
        public const string ManifestFileName = "Product.xml";

        private Package(ProductDefinition definition, ComponentCollection components)
        {
            Definition = definition;
            Components = components;
        }

        public ProductDefinition Definition { get; }

        public ComponentCollection Components { get; }

        /// <summary>
        /// Reads the manifest that ships beside the calling add-in's assembly; null when it is
        /// missing or cannot be read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Package Load()
        {
            return Load(Assembly.GetCallingAssembly());
        }

        private static Package Load(Assembly addIn)
        {
            try
            {
                string folder = Path.GetDirectoryName(addIn.Location);
                if (string.IsNullOrEmpty(folder)) return null;
                string path = Path.Combine(folder, ManifestFileName);
                if (!File.Exists(path)) return null;

                XElement root = XDocument.Load(path).Root;
                if (root == null || root.Name.LocalName != "Package") return null;
                string id = (string)root.Attribute("Id");
                if (string.IsNullOrEmpty(id)) return null;

                ComponentCollection components = new ComponentCollection();
                foreach (XElement element in root.Elements("Component"))
                {
                    string componentId = (string)element.Attribute("Id");
                    if (string.IsNullOrEmpty(componentId)) return null;
                    ComponentParameters parameters = new ComponentParameters(
                        element.Elements("Parameter").Select(p => new Tuple<string, string>((string)p.Attribute("Name"), (string)p.Attribute("Value") ?? "")));
                    components.Add(new Component(new ProductDefinition(componentId), (string)element.Attribute("DisplayName") ?? "",
                        (string)element.Attribute("LibraryLocation"), parameters));
                }

                return new Package(new ProductDefinition(id), components);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
