using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace MelreRel.ElementUtils.ExtensibleStorageUtils
{
    /// <summary>
    /// Maintenance of the extensible-storage schemas the maker's tools write.
    /// </summary>
    public static class SchemaUtils
    {
        /// <summary>
        /// Moves the values stored under the older schema of the persistence store into the current
        /// schema (a value already present under the current schema is kept) and removes the old
        /// entity. Needs an open transaction when there is something to move.
        /// </summary>
        public static void ProceedOldSchemas(Document doc)
        {
            Element projectInfo = doc?.ProjectInformation;
            if (projectInfo == null || !projectInfo.GetEntitySchemaGuids().Contains(PersistenceStore.OldSchemaGuid)) return;

            Dictionary<string, string> values = PersistenceStore.Read(projectInfo, PersistenceStore.CurrentSchemaGuid);
            foreach (KeyValuePair<string, string> pair in PersistenceStore.Read(projectInfo, PersistenceStore.OldSchemaGuid))
            {
                if (!values.ContainsKey(pair.Key)) values[pair.Key] = pair.Value;
            }
            PersistenceStore.Write(projectInfo, values);
            projectInfo.DeleteEntity(PersistenceStore.GetSchema(PersistenceStore.OldSchemaGuid));
        }
    }
}
