using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;

namespace MelreRel.SmartBrowser.Mui
{
   /// <summary>
   /// Both members forward to Ac.Mui.Localization. NoInlining keeps Assembly.GetExecutingAssembly()
   /// pointing at this class's assembly. If the call were inlined into a caller from another
   /// assembly, it could name the caller's assembly, and strings would be looked up there instead.
   /// </summary>
   public static class SmartBrowserMui
   {
      #region ------  GETSTRING ------

      /// <summary>
      /// Gets a translated string associated with the provided code.
      /// </summary>
      /// <param name="mlCode">Unique identifier for a specific language localization string.</param>
      /// <param name="defaultValue">Optional default value to be used for missing localization strings, defaults to an empty string.</param>
      /// <returns>The translated string if available. Otherwise the default string, passed or empty.</returns>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public static string GetString(string mlCode, string defaultValue = "")
         => Ac.Mui.Localization.GetString(Assembly.GetExecutingAssembly(), mlCode, defaultValue);

      #endregion

      #region ------  SETCONTROLSTEXT ------

      /// <summary>
      /// Sets the Text property of the localizable controls in the container.
      /// </summary>
      /// <param name="container">Reference to the container with the controls to be set.</param>
      public static void SetControlsText(Control container)
         => Ac.Mui.Localization.SetControlsText(container);

      #endregion
   }

   public class SmartBrowserMuiHack
   {
      #region ------  CONSTRUCTOR ------

      public SmartBrowserMuiHack()
      {
      }

      #endregion
   }
}
