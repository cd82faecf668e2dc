using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using MelreRel.Utilities.AppDomainUtils;

namespace MelreRel.Revit.Extentions.Utilities
{
    /// <summary>Creates shared parameters from definitions and binds them to their categories.</summary>
    public class SharedParameters
    {
        /// <summary>One parameter to create: name, data type, categories, group, instance or type binding, hidden or visible.</summary>
        public class Definition
        {
            public Definition(string name, ForgeTypeId specTypeId, CategorySet categories, ForgeTypeId groupTypeId, bool instance, bool hidden)
            {
                Name = name;
                SpecTypeId = specTypeId;
                Categories = categories;
                GroupTypeId = groupTypeId;
                Instance = instance;
                Hidden = hidden;
            }

            public string Name { get; }
            public ForgeTypeId SpecTypeId { get; }
            public CategorySet Categories { get; }
            public ForgeTypeId GroupTypeId { get; }
            public bool Instance { get; }
            public bool Hidden { get; }
        }

        /// <summary>
        /// Writes the definitions into the shared-parameter file fileName (in the user's data
        /// folder; a new file when createNewFile), under groupName, and binds each to its
        /// categories. Parameters already bound are bound again only with reInsertBound. The
        /// application's shared-parameter file is set back afterwards unless keepAsApplicationFile.
        /// Needs an open transaction. False when something failed.
        /// </summary>
        public static bool CreateSharedParametersNew(Document doc, string fileName, string groupName,
            Dictionary<string, Definition> definitions, bool createNewFile, bool reInsertBound, bool showErrors,
            bool keepAsApplicationFile, bool regenerate, bool throwOnError)
        {
            var app = doc.Application;
            string previousFile = app.SharedParametersFilename;
            try
            {
                string path = Path.IsPathRooted(fileName) ? fileName : Path.Combine(DataFolder(), fileName);
                if (createNewFile || !File.Exists(path)) File.WriteAllText(path, "");
                app.SharedParametersFilename = path;
                DefinitionFile file = app.OpenSharedParameterFile();
                DefinitionGroup group = file.Groups.get_Item(groupName) ?? file.Groups.Create(groupName);

                foreach (Definition definition in definitions.Values)
                {
                    Autodesk.Revit.DB.Definition external = group.Definitions.get_Item(definition.Name)
                        ?? group.Definitions.Create(new ExternalDefinitionCreationOptions(definition.Name, definition.SpecTypeId) { Visible = !definition.Hidden });
                    Autodesk.Revit.DB.Binding binding = definition.Instance
                        ? (Autodesk.Revit.DB.Binding)app.Create.NewInstanceBinding(definition.Categories)
                        : app.Create.NewTypeBinding(definition.Categories);
                    if (!doc.ParameterBindings.Insert(external, binding, definition.GroupTypeId) && reInsertBound)
                        doc.ParameterBindings.ReInsert(external, binding, definition.GroupTypeId);
                }
                if (regenerate) doc.Regenerate();
                return true;
            }
            catch (Exception ex)
            {
                if (showErrors) MessageBoxUtilities.ShowText(ex.Message, MessageBoxIcon.Error);
                if (throwOnError) throw;
                return false;
            }
            finally
            {
                if (!keepAsApplicationFile) app.SharedParametersFilename = previousFile;
            }
        }

        private static string DataFolder()
        {
            string folder = ConfigAppDomain.SubProductDataFolder ?? ConfigAppDomain.ProductDataFolder ?? Path.GetTempPath();
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
