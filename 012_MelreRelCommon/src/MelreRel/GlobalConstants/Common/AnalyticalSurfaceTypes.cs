using Autodesk.Revit.DB.Analysis;

namespace MelreRel.GlobalConstants.Common
{
    /// <summary>
    /// Energy-analysis surface types of surfaces that lie between two spaces.
    /// </summary>
    public static class AnalyticalSurfaceTypes
    {
        /// <summary>A surface between two spaces (adjacent).</summary>
        public const EnergyAnalysisSurfaceType ADJ = EnergyAnalysisSurfaceType.InteriorWall;

        /// <summary>An air (open) boundary between two spaces.</summary>
        public const EnergyAnalysisSurfaceType ADJ_AIR = EnergyAnalysisSurfaceType.Air;
    }
}
