/*
 * Central names of the XML files that hold parameter and grouping settings for the analysis model
 * and for its space, surface and opening views, plus one field name for energy analysis objects.
 */
namespace MelreRel.Revit.BuildingEnergy.Analysis
{
    public class GlobalConstantsAnalysis
    {
        //ForAnalyticalModel

        // Analysis.ParametersAnalysis
        public static string ParametersAnalysis = "Analysis_Parameters.xml";

        // Analysis.GroupingAnalysis
        public static string GroupingAnalysis = "Analysis_Grouping.xml";

        /// <summary>
        /// Unlike the surrounding entries, this is a field name rather than an XML file name. All
        /// entries are static but not readonly, so assigning one changes it for every user.
        /// </summary>
        public static string Field_EnergyAnalysisObject = "AGAElementHIDEnergyAnalysisObject";

        // Analysis.ParametersAnalysis_Space
        public static string ParametersAnalysis_Space = "AnalysisSpace_Parameters.xml";

        // Analysis.GroupingAnalysis_Space
        public static string GroupingAnalysis_Space = "AnalysisSpace_Grouping.xml";

        // Analysis.ParametersAnalysis_Surface
        public static string ParametersAnalysis_Surface = "AnalysisSurface_Parameters.xml";

        // Analysis.GroupingAnalysis_Surface
        public static string GroupingAnalysis_Surface = "AnalysisSurface_Grouping.xml";

        // Analysis.ParametersAnalysis_Opening
        public static string ParametersAnalysis_Opening = "AnalysisOpening_Parameters.xml";

        // Analysis.GroupingAnalysis_Opening
        public static string GroupingAnalysis_Opening = "AnalysisOpening_Grouping.xml";
    }
}
