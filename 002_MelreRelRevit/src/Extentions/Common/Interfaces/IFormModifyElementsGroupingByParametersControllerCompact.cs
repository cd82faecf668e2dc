using MelreRel.Revit.Extentions.Common.Controls;

namespace MelreRel.Revit.Extentions.Common.Interfaces
{
    /// <summary>
    /// A controller of the compact element browser, handed the browser once its data are loaded.
    /// </summary>
    public interface IFormModifyElementsGroupingByParametersControllerCompact
    {
        void InitController(ref ElementBrowserCompact browser);
    }
}
