using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Ac.Mui
{
    /// <summary>
    /// Multilingual strings. Every assembly carries its own table: an embedded resource whose name
    /// ends in "MuiResource.resources" holds the English texts, and a resource ending in
    /// "MuiResource.&lt;lang&gt;.resources" (e.g. "MuiResource.ro.resources") may hold another
    /// language. A code is looked up in the table of <see cref="Language"/>, then in English.
    /// </summary>
    public static class Localization
    {
        private const string TableSuffix = "MuiResource";
        private const string ResourcesExtension = ".resources";

        // Language suffix ("" for the English table) -> table, per assembly.
        private static readonly Dictionary<Assembly, Dictionary<string, ResourceManager>> _tables =
            new Dictionary<Assembly, Dictionary<string, ResourceManager>>();

        private static readonly Regex _languageTableName =
            new Regex(@"MuiResource\.([A-Za-z]{2,3}(-[A-Za-z0-9]+)*)\.resources$", RegexOptions.Compiled);

        private static bool _debugMode;

        #region Properties

        /// <summary>
        /// Language code of the user interface ("en", "ro", ...). Null or empty means English.
        /// </summary>
        public static string Language { get; set; }

        /// <summary>
        /// When true, codes missing from a table are written to the trace output.
        /// </summary>
        public static bool DebugMode
        {
            set { _debugMode = value; }
        }

        #endregion

        #region GetString

        /// <summary>
        /// Text for <paramref name="code"/> from the calling assembly's table; the code itself when missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetString(string code)
        {
            return Lookup(Assembly.GetCallingAssembly(), code) ?? code;
        }

        /// <summary>
        /// Text for <paramref name="code"/> from the calling assembly's table; <paramref name="defaultValue"/> when missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetString(string code, string defaultValue)
        {
            return Lookup(Assembly.GetCallingAssembly(), code) ?? defaultValue;
        }

        /// <summary>
        /// Text for <paramref name="code"/> (the code itself when missing) formatted with
        /// <paramref name="args"/>. Placeholders without an argument are left empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetString(string code, params object[] args)
        {
            return Format(Lookup(Assembly.GetCallingAssembly(), code) ?? code, args);
        }

        /// <summary>
        /// Text for <paramref name="code"/> from the table of <paramref name="assembly"/>;
        /// <paramref name="defaultValue"/> when missing.
        /// </summary>
        public static string GetString(Assembly assembly, string code, string defaultValue)
        {
            return Lookup(assembly, code) ?? defaultValue;
        }

        #endregion

        #region SetControlsText

        /// <summary>
        /// Sets the Text of the container and of every control below it (menu and tool strip items
        /// included) whose Name is a code of the calling assembly's table.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetControlsText(Control container)
        {
            SetControlText(Assembly.GetCallingAssembly(), container);
        }

        private static void SetControlText(Assembly assembly, Control control)
        {
            string text = Lookup(assembly, control.Name);
            if (text != null)
            {
                control.Text = text;
            }

            if (control is ToolStrip toolStrip)
            {
                SetItemsText(assembly, toolStrip.Items);
            }
            if (control.ContextMenuStrip != null)
            {
                SetItemsText(assembly, control.ContextMenuStrip.Items);
            }

            foreach (Control child in control.Controls)
            {
                SetControlText(assembly, child);
            }
        }

        private static void SetItemsText(Assembly assembly, ToolStripItemCollection items)
        {
            foreach (ToolStripItem item in items)
            {
                string text = Lookup(assembly, item.Name);
                if (text != null)
                {
                    item.Text = text;
                }

                if (item is ToolStripDropDownItem dropDownItem)
                {
                    SetItemsText(assembly, dropDownItem.DropDownItems);
                }
            }
        }

        #endregion

        #region Lookup

        /// <summary>
        /// Text of <paramref name="code"/> in the table of <see cref="Language"/>, then in the
        /// English table; null when neither has it.
        /// </summary>
        private static string Lookup(Assembly assembly, string code)
        {
            if (assembly == null || string.IsNullOrEmpty(code))
            {
                return null;
            }

            Dictionary<string, ResourceManager> tables = GetTables(assembly);
            foreach (string language in GetLanguageOrder())
            {
                if (tables.TryGetValue(language, out ResourceManager table))
                {
                    string text = table.GetString(code, CultureInfo.InvariantCulture);
                    if (text != null)
                    {
                        return text;
                    }
                }
            }

            if (_debugMode)
            {
                Trace.WriteLine("Ac.Mui: code '" + code + "' not found in " + assembly.GetName().Name);
            }
            return null;
        }

        /// <summary>
        /// Language suffixes to try: the current language (and its neutral part, "pt" for "pt-BR")
        /// unless it is English, then "" for the English table.
        /// </summary>
        private static IEnumerable<string> GetLanguageOrder()
        {
            string language = Language;
            if (!string.IsNullOrEmpty(language) && !IsEnglish(language))
            {
                yield return language;

                int dash = language.IndexOf('-');
                if (dash > 0)
                {
                    yield return language.Substring(0, dash);
                }
            }
            yield return "";
        }

        private static bool IsEnglish(string language)
        {
            return language.Equals("en", StringComparison.OrdinalIgnoreCase) ||
                language.StartsWith("en-", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The MUI tables embedded in the assembly, found once by their manifest names.
        /// </summary>
        private static Dictionary<string, ResourceManager> GetTables(Assembly assembly)
        {
            lock (_tables)
            {
                if (_tables.TryGetValue(assembly, out Dictionary<string, ResourceManager> tables))
                {
                    return tables;
                }

                tables = new Dictionary<string, ResourceManager>(StringComparer.OrdinalIgnoreCase);
                string[] names;
                try
                {
                    names = assembly.GetManifestResourceNames();
                }
                catch (NotSupportedException)
                {
                    // Dynamic assemblies have no manifest resources.
                    names = new string[0];
                }
                Array.Sort(names, StringComparer.Ordinal);

                foreach (string name in names)
                {
                    string language;
                    if (name.EndsWith(TableSuffix + ResourcesExtension, StringComparison.Ordinal))
                    {
                        language = "";
                    }
                    else
                    {
                        Match match = _languageTableName.Match(name);
                        if (!match.Success)
                        {
                            continue;
                        }
                        language = match.Groups[1].Value;
                    }

                    if (!tables.ContainsKey(language))
                    {
                        string baseName = name.Substring(0, name.Length - ResourcesExtension.Length);
                        tables.Add(language, new ResourceManager(baseName, assembly));
                    }
                }

                _tables.Add(assembly, tables);
                return tables;
            }
        }

        /// <summary>
        /// string.Format that gives placeholders beyond the arguments an empty text, and returns the
        /// text unchanged when it is not a valid format.
        /// </summary>
        private static string Format(string text, object[] args)
        {
            if (args == null || args.Length == 0)
            {
                return text;
            }

            int maxIndex = -1;
            foreach (Match match in Regex.Matches(text, @"\{(\d+)"))
            {
                maxIndex = System.Math.Max(maxIndex, int.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture));
            }
            if (maxIndex >= args.Length)
            {
                object[] padded = new object[maxIndex + 1];
                Array.Copy(args, padded, args.Length);
                for (int i = args.Length; i < padded.Length; i++)
                {
                    padded[i] = "";
                }
                args = padded;
            }

            try
            {
                return string.Format(text, args);
            }
            catch (FormatException)
            {
                return text;
            }
        }

        #endregion
    }
}
