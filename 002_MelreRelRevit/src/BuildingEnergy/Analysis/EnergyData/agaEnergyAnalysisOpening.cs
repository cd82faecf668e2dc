/*
 * Wraps one Revit energy-analysis opening for the energy calculation. The constructor links it to
 * its parent surface wrapper and parses its name. It then copies the originating element,
 * description, height, width and polygon area into the inherited members.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;

using System.Linq;

namespace MelreRel.Revit.BuildingEnergy.Analysis.EnergyData
{
    /// <summary>
    /// Расчет анализа Opening
    /// </summary>
    public class agaEnergyAnalysisOpening : agaDataBase
    {
        public EnergyAnalysisOpening EnergyElement;

        public agaEnergyAnalysisSurface EnergySurface;

        public agaEnergyAnalysisOpening(SpatialElement spatialElement, agaEnergyAnalysisSurface energySurface, EnergyAnalysisOpening opening, int minusCount) :
            base()
        {
            EnergyElement = opening;
            EnergySurface = energySurface;
            ParseName(spatialElement, EnergyElement.Name, minusCount);

            OriginatingElement = acEnergyAnalysisDetailModel.GetOriginatingElement(spatialElement.Document, opening);
            Description = EnergyElement.OriginatingElementDescription;
            Height = EnergyElement.Height;
            Width = EnergyElement.Width;

            // Only the first polyloop is measured, and an opening with none gets area 0. Gross and
            // net area receive the same value, because nothing is deducted here.
            var polyloop = EnergyElement.GetPolyloops().FirstOrDefault();
            double area = polyloop != null ? polyloop.ComputeArea() : 0;
            AreaBrutto = area;
            AreaNetto = area;
        }
    }
}
