namespace MelreRel.CommonControls.UI.DialogService;

/// <summary>
/// The icon a message dialog shows; None is the zero value and shows the information icon.
/// </summary>
public enum MessageDialogIcon
{
    None,
    Information,
    Success,
    Warning,
    Error,
    Question,
    Exclamation
}
