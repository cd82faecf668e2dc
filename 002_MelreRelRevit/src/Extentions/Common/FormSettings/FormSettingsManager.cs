using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MelreRel.Revit.Extentions.Common.FormSettings
{
    /// <summary>
    /// Keeps a form's size, position and window state between its openings, for as long as the
    /// process runs. Forms are told apart by their Name (their type name when they have none).
    /// </summary>
    public static class FormSettingsManager
    {
        private class FormData
        {
            public Rectangle Bounds;
            public FormWindowState WindowState;
        }

        private static readonly Dictionary<string, FormData> _forms = new Dictionary<string, FormData>();

        /// <summary>
        /// Restores what SaveFormData stored for this form; a form never saved keeps its own.
        /// </summary>
        public static void LoadFormData(Form form)
        {
            FormData data;
            if (form == null || !_forms.TryGetValue(Key(form), out data)) return;

            form.StartPosition = FormStartPosition.Manual;
            form.Bounds = data.Bounds;
            // A minimised form is shown normal again.
            form.WindowState = data.WindowState == FormWindowState.Maximized ? FormWindowState.Maximized : FormWindowState.Normal;
        }

        /// <summary>
        /// Stores the form's normal bounds and its window state.
        /// </summary>
        public static void SaveFormData(Form form)
        {
            if (form == null) return;

            _forms[Key(form)] = new FormData
            {
                Bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds,
                WindowState = form.WindowState
            };
        }

        private static string Key(Form form)
        {
            return string.IsNullOrEmpty(form.Name) ? form.GetType().FullName : form.Name;
        }
    }
}
