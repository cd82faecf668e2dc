using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace MelreRel.ElementUtils.ExtensibleStorageUtils
{
    /// <summary>
    /// The extensible-storage entity on a document's project information that holds the
    /// key=value pairs of RvtPersistence: a schema with one string field, one pair per line.
    /// </summary>
    internal static class PersistenceStore
    {
        /// <summary>Current schema of the store.</summary>
        internal static readonly Guid CurrentSchemaGuid = new Guid("6B1D5E27-3F0A-4C8E-9A4D-2E7C1B95F0A3");

        /// <summary>
        /// The older schema of the same store, same single field; values found under it are moved
        /// into the current schema by SchemaUtils.ProceedOldSchemas.
        /// </summary>
        internal static readonly Guid OldSchemaGuid = new Guid("0E93C4A2-71B8-4D55-8F26-C3A9D1E4B7F8");

        internal const string FieldName = "Values";

        /// <summary>The schema with this GUID, registered on first use.</summary>
        internal static Schema GetSchema(Guid guid)
        {
            lock (typeof(PersistenceStore))
            {
                Schema schema = Schema.Lookup(guid);
                if (schema != null) return schema;
                SchemaBuilder builder = new SchemaBuilder(guid);
                builder.SetSchemaName(guid == CurrentSchemaGuid ? "MelreRelPersistence" : "MelreRelPersistenceOld");
                builder.SetReadAccessLevel(AccessLevel.Public);
                builder.SetWriteAccessLevel(AccessLevel.Public);
                builder.AddSimpleField(FieldName, typeof(string));
                return builder.Finish();
            }
        }

        /// <summary>The pairs stored on the element under the schema; empty when none.</summary>
        internal static Dictionary<string, string> Read(Element element, Guid schemaGuid)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            if (element == null) return values;
            Entity entity = element.GetEntity(GetSchema(schemaGuid));
            if (entity == null || !entity.IsValid()) return values;
            string text = entity.Get<string>(FieldName) ?? "";
            foreach (string line in text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int index = line.IndexOf('=');
                if (index > 0) values[line.Substring(0, index)] = line.Substring(index + 1);
            }
            return values;
        }

        /// <summary>Stores the pairs on the element under the current schema.</summary>
        internal static void Write(Element element, Dictionary<string, string> values)
        {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in values.OrderBy(p => p.Key, StringComparer.Ordinal))
                text.Append(pair.Key).Append('=').Append(pair.Value).Append('\n');
            Entity entity = new Entity(GetSchema(CurrentSchemaGuid));
            entity.Set<string>(FieldName, text.ToString());
            element.SetEntity(entity);
        }
    }
}
