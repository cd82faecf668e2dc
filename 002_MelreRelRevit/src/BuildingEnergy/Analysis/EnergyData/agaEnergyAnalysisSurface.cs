/*
 * Wraps one Revit energy analysis surface. It builds a wrapper for each of the surface's
 * analytical openings, copies the name, originating element, description and dimensions into the
 * base fields, and derives gross and net area.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using System.Collections.Generic;
using System.Linq;

namespace MelreRel.Revit.BuildingEnergy.Analysis.EnergyData
{
    public class agaEnergyAnalysisSurface : agaDataBase
    {
        public EnergyAnalysisSurface EnergyElement;
        public agaEnergyAnalysisSpace EnergySpace;

        public List<agaEnergyAnalysisOpening> Openings;

        public agaEnergyAnalysisSurface(SpatialElement spatialElement, EnergyAnalysisSurface surface, int minusCount) : base()
        {
            EnergyElement = surface;

            Openings = new List<agaEnergyAnalysisOpening>();

            // Openings are built before this surface's own fields are set, so each opening
            // receives a parent whose area, name and dimensions are still unset.
            foreach (EnergyAnalysisOpening opening in EnergyElement.GetAnalyticalOpenings())
            {
                agaEnergyAnalysisOpening agaopening = new agaEnergyAnalysisOpening(spatialElement, this, opening, minusCount);

                Openings.Add(agaopening);
            }

            ParseName(spatialElement, EnergyElement.Name, minusCount);
            OriginatingElement = MelreRel.ElementUtils.CollectorUtils.GetOriginatingElement(spatialElement.Document, surface);
            Description = EnergyElement.OriginatingElementDescription;
            Height = EnergyElement.Height;
            Width = EnergyElement.Width;
            // Gross area comes from the first polyloop only; with no polyloop it is 0.
            AreaBrutto = EnergyElement.GetPolyloops().FirstOrDefault()?.ComputeArea() ?? 0;
            // Vypočítat nettto hodnotu plochy, pokud je aspoň jeden otvor
            if (Openings.Count > 0)
            {
                double openingsArea = Openings.Select(item => item.AreaBrutto).Sum();
                AreaNetto = AreaBrutto - openingsArea;
                // Net area is clamped at zero: gross 10 with openings of 4 and 8 gives -2, which
                // is stored as 0.
                if (AreaNetto <= 0)
                {
                    AreaNetto = 0;
                }
            }
            else
            {
                // Není otvor - připsat stejné hodnoty bez kontroly
                AreaNetto = AreaBrutto;
            }    
        }
    }
}
