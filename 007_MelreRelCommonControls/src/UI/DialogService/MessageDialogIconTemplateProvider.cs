/*
 * Picks the icon template for a message dialog from a MessageDialogIcon value. Each instance looks
 * up every template from SharedResources once, when its fields initialize, and Get only switches
 * over those cached references. Because of the `as` cast, a resource that is missing or is not a
 * ControlTemplate is stored and returned as null.
 */
using System.Windows.Controls;

using MelreRel.Wpf.Controls;

namespace MelreRel.CommonControls.UI.DialogService;

public class MessageDialogIconTemplateProvider {
    /// <summary>
    /// The fallback shares the "Icon_Info" key with Information, and Exclamation reuses
    /// "Icon_Warning".
    /// </summary>
    private ControlTemplate _noneTemplate = SharedResources.GetResource("Icon_Info") as ControlTemplate;
    private ControlTemplate _informationTemplate = SharedResources.GetResource("Icon_Info") as ControlTemplate;
    private ControlTemplate _successTemplate = SharedResources.GetResource("Icon_Success") as ControlTemplate;
    private ControlTemplate _warningTemplate = SharedResources.GetResource("Icon_Warning") as ControlTemplate;
    private ControlTemplate _errorTemplate = SharedResources.GetResource("Icon_Error") as ControlTemplate;
    private ControlTemplate _questionTemplate = SharedResources.GetResource("Icon_QuestionMark") as ControlTemplate;
    private ControlTemplate _exclamationTemplate = SharedResources.GetResource("Icon_Warning") as ControlTemplate;

    public ControlTemplate Get(MessageDialogIcon icon) {
        switch(icon) {
            case MessageDialogIcon.Success:
                return _successTemplate;
            case MessageDialogIcon.Information:
                return _informationTemplate;
            case MessageDialogIcon.Warning:
                return _warningTemplate;
            case MessageDialogIcon.Error:
                return _errorTemplate;
            case MessageDialogIcon.Question:
                return _questionTemplate;
            case MessageDialogIcon.Exclamation:
                return _exclamationTemplate;
            // Any value without a case, including an integer cast outside the listed members,
            // lands here.
            default:
                return _noneTemplate;
        }
    }
}
