using MelreRel.Revit.Extentions.Common.Controls;

namespace MelreRel.Revit.Extentions.BID.AnalyzeQuantities
{
    /// <summary>
    /// Controller of the grouped parameter report (AnalyseQuantities): the names of its
    /// selected-parameters and grouping files, its library and its default configuration. The
    /// report keeps its settings in these two files in the per-user data folder.
    /// </summary>
    public class AnalyseParametersController : ElementInfoControlerModify2
    {
        public AnalyseParametersController()
        {
        }
    }
}
