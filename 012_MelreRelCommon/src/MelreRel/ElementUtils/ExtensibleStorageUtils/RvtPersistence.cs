using System;
using System.Collections.Generic;
using System.Globalization;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace MelreRel.ElementUtils.ExtensibleStorageUtils
{
    /// <summary>
    /// A key/value store kept in the active document (in an extensible-storage entity on its
    /// project information), so the values travel with the model.
    /// </summary>
    public class RvtPersistence
    {
        /// <summary>
        /// Where a value is kept.
        /// </summary>
        public enum PersistenceTypes
        {
            /// <summary>In the active document.</summary>
            Document,
        }

        private readonly UIApplication _uiApp;

        private RvtPersistence(UIApplication uiApp)
        {
            _uiApp = uiApp;
        }

        /// <summary>
        /// The store of the application's active document.
        /// </summary>
        public static RvtPersistence Init(UIApplication uiApp)
        {
            return new RvtPersistence(uiApp);
        }

        /// <summary>
        /// The date and time stored under the key; DateTime.MinValue when nothing was stored.
        /// </summary>
        public DateTime GetValueDateTime(string key, PersistenceTypes type)
        {
            Dictionary<string, string> values = PersistenceStore.Read(Owner(type), PersistenceStore.CurrentSchemaGuid);
            if (key != null && values.TryGetValue(key, out string text)
                && DateTime.TryParseExact(text, "o", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out DateTime value))
                return value;
            return DateTime.MinValue;
        }

        /// <summary>
        /// Stores the date and time under the key; needs an open transaction in the document.
        /// </summary>
        public void SetValue(string key, PersistenceTypes type, DateTime value)
        {
            Element owner = Owner(type);
            if (owner == null) throw new InvalidOperationException("There is no active document to store the value in.");
            Dictionary<string, string> values = PersistenceStore.Read(owner, PersistenceStore.CurrentSchemaGuid);
            values[key] = value.ToString("o", CultureInfo.InvariantCulture);
            PersistenceStore.Write(owner, values);
        }

        /// <summary>The element that carries the values of this persistence type.</summary>
        private Element Owner(PersistenceTypes type)
        {
            return _uiApp?.ActiveUIDocument?.Document?.ProjectInformation;
        }
    }
}
