using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace MelreRel.Utilities.AppDomainUtils
{
    /// <summary>
    /// Settings of the add-in's application domain: the user's language, the per-user data folders,
    /// the help address and the display name of the running product.
    /// </summary>
    public static class ConfigAppDomain
    {
        /// <summary>
        /// Name of the application-domain data slot that holds the chosen user-interface language.
        /// A host may set it when it creates the domain; <see cref="InitAppDomain"/> sets it too.
        /// </summary>
        public const string LanguageDataName = "MelreRel.Language";

        #region Properties

        /// <summary>
        /// Per-user data folder of the product (from the product format); null before
        /// <see cref="InitAppDomain"/>.
        /// </summary>
        public static string ProductDataFolder { get; private set; }

        /// <summary>
        /// Per-user data folder of the sub-product (from the sub-product format and the display
        /// name); null until <see cref="InitAppDomain"/> received a display name.
        /// </summary>
        public static string SubProductDataFolder { get; private set; }

        public static string HelpUrl { get; private set; }

        public static string DisplayName { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// The user-interface language chosen for this application domain;
        /// <paramref name="defaultLanguage"/> when none is set.
        /// </summary>
        public static string GetDesiredLanguage(string defaultLanguage)
        {
            string language = AppDomain.CurrentDomain.GetData(LanguageDataName) as string;
            return string.IsNullOrEmpty(language) ? defaultLanguage : language;
        }

        /// <summary>
        /// Records the language (when given) and creates the per-user data folders under the
        /// roaming application data folder. In both formats {0} is the major version of the calling
        /// (add-in) assembly; in the sub-product format {1} is <paramref name="displayName"/>. Without
        /// a display name the display name of an earlier call is kept, and with none the
        /// sub-product folder is not set up.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitAppDomain(string language, string productDataFormat, string subProductDataFormat,
            string helpUrl, string displayName = null)
        {
            Version version = Assembly.GetCallingAssembly().GetName().Version;
            string major = version == null ? "" : version.Major.ToString();

            if (!string.IsNullOrEmpty(language))
            {
                AppDomain.CurrentDomain.SetData(LanguageDataName, language);
            }
            HelpUrl = helpUrl;
            if (displayName != null)
            {
                DisplayName = displayName;
            }

            string root = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

            ProductDataFolder = CreateFolder(root, string.Format(productDataFormat, major));

            if (!string.IsNullOrEmpty(DisplayName))
            {
                string subProduct = string.Join("_", DisplayName.Split(Path.GetInvalidFileNameChars()));
                SubProductDataFolder = CreateFolder(root, string.Format(subProductDataFormat, major, subProduct));
            }
        }

        /// <summary>
        /// Creates root\relativePath and returns its full path. The formats use '\' and may end in
        /// blanks, so the separators are made native and the blanks dropped.
        /// </summary>
        private static string CreateFolder(string root, string relativePath)
        {
            string relative = relativePath.Trim().Replace('\\', Path.DirectorySeparatorChar);
            string folder = Path.Combine(root, relative);
            Directory.CreateDirectory(folder);
            return folder;
        }

        #endregion
    }
}
