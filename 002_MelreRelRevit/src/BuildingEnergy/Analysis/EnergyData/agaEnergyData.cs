/*
 * Holds the space wrappers of an energy analysis and derives model-wide results from them.
 * AddSpace adds one wrapper per Revit spatial element. GetElements walks the spaces, their
 * Surfaces and those surfaces' Openings to gather the underlying Revit elements. AgregateQ sums
 * heating and cooling values into project-level fields and ProjectInformation parameters, and
 * SetNullValues passes a reset down to each space.
 */
using MelreRel.ElementUtils;
using MelreRel.Revit.Extentions;
using MelreRel.Revit.Extentions.Common;
using MelreRel.Revit.UnitUtilities;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelreRel.Revit.BuildingEnergy.Analysis.EnergyData
{
    public class agaEnergyData
    {
        public List<agaEnergyAnalysisSpace> Spaces;

        public agaEnergyData()
        {
            Spaces = new List<agaEnergyAnalysisSpace>();
        }

        public void AddSpace(SpatialElement room, EnergyAnalysisSpace space, int minusCount)
        {
            agaEnergyAnalysisSpace agaSpace = new agaEnergyAnalysisSpace(room, space, minusCount);

            Spaces.Add(agaSpace);
        }

        /// <summary>
        /// Returns distinct elements keyed by UniqueId, added in the order openings, surfaces, then
        /// spatial elements, so the first occurrence of a key wins. Null elements are skipped, and
        /// any exception yields null instead of a partial dictionary.
        /// </summary>
        public Dictionary<string, Element> GetElements()
        {
            try
            {
                Dictionary<string, Element> dict = new Dictionary<string, Element>();

                foreach (Element item in from space in Spaces from sur in space.Surfaces from c in sur.Openings select c.OriginatingElement)
                {
                    if (item == null)
                    {
                        continue;
                    }

                    if (!dict.ContainsKey(item.UniqueId))
                    {
                        dict.Add(item.UniqueId, item);
                    }
                }

                foreach (Element item in from space in Spaces from surface in space.Surfaces select surface.OriginatingElement)
                {
                    if (item == null)
                    {
                        continue;
                    }

                    if (!dict.ContainsKey(item.UniqueId))
                    {
                        dict.Add(item.UniqueId, item);
                    }
                }

                foreach (Element item in Spaces.Select(space => space.SpatialElement))
                {
                    if (item == null)
                    {
                        continue;
                    }

                    if (!dict.ContainsKey(item.UniqueId))
                    {
                        dict.Add(item.UniqueId, item);
                    }
                }

                return dict;
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Sums and per-area values over all spaces; the U-suffixed fields hold the warm-space area
        /// and the values divided by it.
        /// </summary>
        public double Agregate_Qh, Agregate_Qc, Agregate_Area, Agregate_Qha, Agregate_Qca, Agregate_AreaU, Agregate_Qcu, Agregate_Qhu;

        public void AgregateQ(Document _document)
        {
            // Groups spaces by Agregation but keeps only the first group, in order of first
            // appearance, so spaces with other Agregation values are left out of the sums; with no
            // spaces the result is null.
            var agregat_Q = Spaces.GroupBy(item => item.Agregation).Select(g => new { g, sumQh = g.Sum(item => item.Qh) }).Select(c => new { c.g, c.sumQh, sumQc = c.g.Sum(item => item.Qc) }).Select(c => new { c.g, c.sumQh, c.sumQc, sumArea = c.g.Sum(item => item.EnergyElement.Area) }).Select(c => new { sumQh = c.sumQh, sumQc = c.sumQc, sumArea = c.sumArea }).FirstOrDefault();

            if (agregat_Q != null)
            {
                Agregate_Qh = agregat_Q.sumQh;
                Agregate_Qc = agregat_Q.sumQc;
                Agregate_Area = agregat_Q.sumArea.DUT_SQUARE_METERS_FromApi();
                // Per-area demand: Qh of 5000 over 100 m2 gives 50. A zero area sum yields
                // infinity or NaN rather than an exception.
                Agregate_Qha = agregat_Q.sumQh / Agregate_Area;
                Agregate_Qca = agregat_Q.sumQc / Agregate_Area;

                ProjectInfo pi = _document.ProjectInformation;

                EnergyCalculator.SetParameterQ(pi, EnergyParametersConstantsBE.Qh_ParameterName, Agregate_Qh);
                EnergyCalculator.SetParameterQ(pi, EnergyParametersConstantsBE.Qc_ParameterName, Agregate_Qc);
            }

            #region Agregate Qu

            // Same sums, restricted to spaces that Get_WarmSpace accepts; only the area sum is
            // used below.
            var agregat_Qu = Spaces.Select(item => new { item, warm = EnergyCalculator.Get_WarmSpace(item.SpatialElement) }).Where(c => c.warm).GroupBy(c => c.item.Agregation, c => c.item).Select(g => new { g, sumQh = g.Sum(item => item.Qh) }).Select(c => new { c.g, c.sumQh, sumQc = c.g.Sum(item => item.Qc) }).Select(c => new { c.g, c.sumQh, c.sumQc, sumArea = c.g.Sum(item => item.EnergyElement.Area) }).Select(c => new { sumQh = c.sumQh, sumQc = c.sumQc, sumArea = c.sumArea }).FirstOrDefault();

            if (agregat_Qu != null)
            {
                Agregate_AreaU = agregat_Qu.sumArea.DUT_SQUARE_METERS_FromApi();
                // Divides the all-space totals from the first block by the warm area, so it relies
                // on those fields being set earlier. If that block found no spaces, they keep
                // their previous values.
                Agregate_Qhu = Agregate_Qh / Agregate_AreaU;
                Agregate_Qcu = Agregate_Qc / Agregate_AreaU;
            }

            #endregion
        }

        public void SetNullValues()
        {
            if (Spaces == null)
            {
                return;
            }

            foreach (agaEnergyAnalysisSpace item in Spaces)
            {
                item.SetNullValues();
            }
        }

        public agaEnergyData Clone()
        {
            // MemberwiseClone is shallow: the clone shares the same Spaces list and space objects
            // with the original.
            return MemberwiseClone() as agaEnergyData;     
        }
    }
}
