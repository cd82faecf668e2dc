using System.Globalization;
using System.Threading;

namespace Ac.Mui
{
    /// <summary>
    /// Helpers around language and culture.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// Culture of the current thread: back to the one the process started with, or with
        /// English number formatting.
        /// </summary>
        public static class Culture
        {
            // Recorded on first use of this class, before anything here changes the culture.
            private static readonly CultureInfo _originalCulture = Thread.CurrentThread.CurrentCulture;
            private static readonly CultureInfo _originalUICulture = Thread.CurrentThread.CurrentUICulture;

            /// <summary>
            /// Restores the culture and UI culture the process started with.
            /// </summary>
            public static void ResetCurrentCultureToOriginal()
            {
                Thread.CurrentThread.CurrentCulture = _originalCulture;
                Thread.CurrentThread.CurrentUICulture = _originalUICulture;
            }

            /// <summary>
            /// Keeps the current culture but makes it print and parse numbers as English does
            /// ("." decimal separator, "," group separator).
            /// </summary>
            public static void SetEnglishDecimalNumberFormat()
            {
                CultureInfo culture = (CultureInfo)Thread.CurrentThread.CurrentCulture.Clone();
                culture.NumberFormat = (NumberFormatInfo)CultureInfo.GetCultureInfo("en-US").NumberFormat.Clone();
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
