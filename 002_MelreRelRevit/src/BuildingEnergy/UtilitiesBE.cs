/*
 * Shows warning message boxes titled with the component's display name, first hiding the progress
 * display. The text comes either from a localized message code, optionally with format arguments,
 * or is passed in directly. Every method swallows exceptions, and the yes/no variant answers No
 * when anything fails.
 */
namespace MelreRel.Revit.BuildingEnergy
{
  #region Using Directives

  using System;
  using System.Windows.Forms;
  using Ac.Mui;
  using MelreRel.ProgressBar;

  #endregion

  internal class UtilitiesBE
  {
    #region Public Methods

    public static void ShowMessage(string messageCode)
    {
      try
      {
        Progress.Hide();
        MessageBox.Show(Localization.GetString(messageCode), CurrentComponent.Component.DisplayName,
          MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
      catch(Exception)
      {
      }
    }

    public static void ShowMessage(string messageCode, params string[] args)
    {
      try
      {
        Progress.Hide();

        MessageBox.Show(Localization.GetString(messageCode, args), CurrentComponent.Component.DisplayName,
          MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
      catch(Exception)
      {
      }
    }

    public static DialogResult ShowMessageYesNo(string messageCode, params string[] args)
    {
      try{
        Progress.Hide();
        return MessageBox.Show(
          Localization.GetString(messageCode, args), 
          CurrentComponent.Component.DisplayName,
          MessageBoxButtons.YesNo,
          MessageBoxIcon.Warning);
      } catch(Exception) {
        // Any failure is treated as a No answer, so the caller carries on as if the user declined.
        // This includes the component information failing to load when the title is read.
        return DialogResult.No;
      }
    }

    public static void ShowText(string text)
    {
      try
      {
        Progress.Hide();
        MessageBox.Show(text, CurrentComponent.Component.DisplayName, MessageBoxButtons.OK,
          MessageBoxIcon.Warning);
      }
      catch(Exception)
      {
      }
    }

    #endregion
  }
}
