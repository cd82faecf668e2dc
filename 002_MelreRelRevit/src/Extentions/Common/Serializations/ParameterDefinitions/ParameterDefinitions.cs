using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelreRel.ElementUtils;
using MelreRel.Utilities.Extensions;

namespace MelreRel.Revit.Extentions.Common.Serializations.ParameterDefinitions
{
    /// <summary>
    /// The parameters a calculation standard needs, serialised in TransmitionBuiltInParameters.xml:
    /// each with its categories, instance or type binding and parameter group. Their names and data
    /// types come from the shared-parameter file beside it (TransmitionBuiltInParameters.txt), the
    /// definitions of group GroupName.
    /// </summary>
    [XmlRoot("ParameterDefinitions")]
    public class ParameterDefinitions
    {
        private UIApplication _uiApp;

        /// <summary>Needed by the serializer.</summary>
        public ParameterDefinitions()
        {
        }

        /// <summary>With the three file arguments the definitions are read at once.</summary>
        public ParameterDefinitions(UIApplication uiApp, string directory = null, string xmlFile = null, string txtFile = null)
        {
            _uiApp = uiApp;
            if (directory != null && xmlFile != null)
                Load(directory, xmlFile, txtFile);
        }

        public ParameterDefinitions(string directory, string xmlFile, string txtFile, string groupName)
        {
            Load(directory, xmlFile, txtFile);
            GroupName = groupName;
        }

        /// <summary>Group of the shared-parameter file that holds the definitions.</summary>
        [XmlAttribute]
        public string GroupName { get; set; } = "BuildingEnergy";

        [XmlArray("Parameters"), XmlArrayItem("ParameterDefinition")]
        public List<ParameterDefinition> Parameters { get; set; } = new List<ParameterDefinition>();

        [XmlIgnore]
        public string Directory { get; private set; }

        [XmlIgnore]
        public string XmlFile { get; private set; }

        [XmlIgnore]
        public string TxtFile { get; private set; }

        /// <summary>The definitions of the standard's folder; null when the XML file is missing or unreadable.</summary>
        public static ParameterDefinitions DeserializeXml(UIApplication uiApp, string directory, string xmlFile, string txtFile)
        {
            try
            {
                return new ParameterDefinitions(uiApp, directory, xmlFile, txtFile);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private void Load(string directory, string xmlFile, string txtFile)
        {
            ParameterDefinitions read;
            using (FileStream stream = File.OpenRead(Path.Combine(directory, xmlFile)))
                read = (ParameterDefinitions)new XmlSerializer(typeof(ParameterDefinitions)).Deserialize(stream);
            GroupName = read.GroupName;
            Parameters = read.Parameters;
            Directory = directory;
            XmlFile = xmlFile;
            TxtFile = txtFile;
        }

        /// <summary>
        /// True when every definition is bound in the document to all its categories. Otherwise
        /// notFound lists the missing ones (NotFoundType "Parameter": not bound at all, "Category":
        /// bound without some of its categories, listed in Categories).
        /// </summary>
        public bool CheckParameters(out DataTable notFound, out string message)
        {
            message = "";
            notFound = new DataTable("NotFoundParameters");
            notFound.Columns.Add("ParameterDefinition");
            notFound.Columns.Add("Name");
            notFound.Columns.Add("Categories");
            notFound.Columns.Add("vz");
            notFound.Columns.Add("Comments");
            notFound.Columns.Add("NotFoundType");

            Document doc = _uiApp.ActiveUIDocument.Document;
            foreach (ParameterDefinition pd in Parameters)
            {
                ElementBinding binding = FindBinding(doc, pd.Name, out _);
                List<ParameterDefinitionCategory> missing = MissingCategories(pd, binding);
                if (binding != null && missing.Count == 0) continue;

                notFound.Rows.Add(pd.Name, pd.Name,
                    string.Join(", ", missing.Select(c => LabelUtils.GetLabelFor((BuiltInCategory)c.Id))),
                    pd.Instance ? "Instance" : "Type", pd.Comments, binding == null ? "Parameter" : "Category");
            }
            return notFound.Rows.Count == 0;
        }

        /// <summary>
        /// Creates (or extends to the category) an instance project parameter through a temporary
        /// shared-parameter file (deleted afterwards) and binds it to the category. With setInitialValue the initial
        /// value is written to every element of the category. Needs an open transaction.
        /// </summary>
        public bool CreateParametersSpecial(BuiltInCategory category, string name, ForgeTypeId spec, ForgeTypeId group, object initialValue, bool setInitialValue = false)
        {
            return CreateParameterSpecial(_uiApp.ActiveUIDocument.Document, GroupName, category, name, spec, group, initialValue, setInitialValue);
        }

        internal static bool CreateParameterSpecial(Document doc, string groupName, BuiltInCategory category, string name, ForgeTypeId spec, ForgeTypeId group, object initialValue, bool setInitialValue)
        {
            Autodesk.Revit.ApplicationServices.Application app = doc.Application;
            Category revitCategory = doc.Settings.Categories.get_Item(category);

            CategorySet categories = app.Create.NewCategorySet();
            categories.Insert(revitCategory);
            ElementBinding existing = FindBinding(doc, name, out Definition definition);
            if (existing != null)
            {
                foreach (Category c in existing.Categories) categories.Insert(c);
                ElementBinding binding = existing is TypeBinding ? (ElementBinding)app.Create.NewTypeBinding(categories) : app.Create.NewInstanceBinding(categories);
                if (!doc.ParameterBindings.ReInsert(definition, binding, group)) return false;
            }
            else
            {
                string previousFile = app.SharedParametersFilename;
                string file = Path.GetTempFileName();
                try
                {
                    app.SharedParametersFilename = file;
                    definition = app.OpenSharedParameterFile().Groups.Create(groupName).Definitions.Create(new ExternalDefinitionCreationOptions(name, spec));
                }
                finally
                {
                    app.SharedParametersFilename = previousFile;
                    File.Delete(file);
                }
                if (!doc.ParameterBindings.Insert(definition, app.Create.NewInstanceBinding(categories), group)) return false;
            }

            if (setInitialValue)
            {
                foreach (Element element in new FilteredElementCollector(doc).OfCategory(category).WhereElementIsNotElementType())
                    element.SetParameterValues(new Dictionary<string, object> { { name, initialValue } });
            }
            return true;
        }

        /// <summary>
        /// Creates every definition from the shared-parameter file and binds it to its categories
        /// (a parameter already bound keeps its binding kind and gets the missing categories).
        /// Needs an open transaction.
        /// </summary>
        public void CreateParameters4BuildingEnergy(UIApplication uiApp)
        {
            _uiApp = uiApp;
            CreateParameters(Parameters);
        }

        /// <summary>Creates and binds the given definitions; the number bound.</summary>
        internal int CreateParameters(IEnumerable<ParameterDefinition> definitions)
        {
            Document doc = _uiApp.ActiveUIDocument.Document;
            Autodesk.Revit.ApplicationServices.Application app = _uiApp.Application;
            string previousFile = app.SharedParametersFilename;
            int count = 0;
            try
            {
                app.SharedParametersFilename = Path.Combine(Directory, TxtFile);
                DefinitionFile file = app.OpenSharedParameterFile();
                if (file == null) throw new FileNotFoundException("Shared parameter file not found.", app.SharedParametersFilename);

                foreach (ParameterDefinition pd in definitions)
                {
                    Definition definition = (file.Groups.get_Item(GroupName)?.Definitions.get_Item(pd.Name))
                                            ?? file.Groups.Select(g => g.Definitions.get_Item(pd.Name)).FirstOrDefault(d => d != null);
                    if (definition == null) continue;

                    CategorySet categories = app.Create.NewCategorySet();
                    foreach (ParameterDefinitionCategory c in pd.Categories)
                        categories.Insert(doc.Settings.Categories.get_Item((BuiltInCategory)c.Id));

                    ElementBinding existing = FindBinding(doc, pd.Name, out Definition bound);
                    bool instance = existing == null ? pd.Instance : existing is InstanceBinding;
                    if (existing != null)
                        foreach (Category c in existing.Categories) categories.Insert(c);
                    ElementBinding binding = instance ? (ElementBinding)app.Create.NewInstanceBinding(categories) : app.Create.NewTypeBinding(categories);
                    bool done = existing == null
                        ? doc.ParameterBindings.Insert(definition, binding, pd.GetGroupTypeId())
                        : doc.ParameterBindings.ReInsert(bound, binding, pd.GetGroupTypeId());
                    if (done) count++;
                }
            }
            finally
            {
                app.SharedParametersFilename = previousFile;
            }
            return count;
        }

        /// <summary>True when the definition is bound in the document to all its categories.</summary>
        internal static bool IsBound(Document doc, ParameterDefinition pd)
        {
            ElementBinding binding = FindBinding(doc, pd.Name, out _);
            return binding != null && MissingCategories(pd, binding).Count == 0;
        }

        private static List<ParameterDefinitionCategory> MissingCategories(ParameterDefinition pd, ElementBinding binding)
        {
            if (binding == null) return pd.Categories;
            return pd.Categories.Where(c => !binding.Categories.Cast<Category>().Any(bc => ElementIdExtensions.IntOrLong(bc.Id) == c.Id)).ToList();
        }

        /// <summary>The document's binding of the parameter with that name; null when it is not bound.</summary>
        internal static ElementBinding FindBinding(Document doc, string name, out Definition definition)
        {
            DefinitionBindingMapIterator iterator = doc.ParameterBindings.ForwardIterator();
            while (iterator.MoveNext())
            {
                if (iterator.Key.Name == name)
                {
                    definition = iterator.Key;
                    return iterator.Current as ElementBinding;
                }
            }
            definition = null;
            return null;
        }
    }

    /// <summary>One parameter of the standard: name, whether its value is checked before a calculation, binding.</summary>
    public class ParameterDefinition
    {
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>Every element of its categories must have a value (doubles not 0) before a calculation.</summary>
        [XmlAttribute]
        public bool CheckValue { get; set; }

        /// <summary>Instance binding; false for a type binding.</summary>
        [XmlAttribute]
        public bool Instance { get; set; } = true;

        /// <summary>Name of a GroupTypeId property (EnergyAnalysis, AnalysisResults, IdentityData, Data).</summary>
        [XmlAttribute]
        public string Group { get; set; } = "EnergyAnalysis";

        /// <summary>The parameter's description, shown as its tool tip.</summary>
        public string Comments { get; set; } = "";

        [XmlArray("Categories"), XmlArrayItem("Category")]
        public List<ParameterDefinitionCategory> Categories { get; set; } = new List<ParameterDefinitionCategory>();

        public ForgeTypeId GetGroupTypeId()
        {
            return typeof(GroupTypeId).GetProperty(Group ?? "", BindingFlags.Public | BindingFlags.Static)?.GetValue(null) as ForgeTypeId
                   ?? GroupTypeId.Data;
        }
    }

    /// <summary>A category of a definition: the BuiltInCategory value and member name.</summary>
    public class ParameterDefinitionCategory
    {
        [XmlAttribute]
        public long Id { get; set; }

        [XmlAttribute]
        public string Name { get; set; }
    }
}
