/*
 * Produces per-department energy totals for the calculation results table. Spaces are grouped by
 * their department parameter, and heating and cooling loads and floor area are summed for each
 * group. A second pass over heated spaces only adds the heated area and load per heated area to
 * the same department records. Finally, each department's eight values are written out through
 * AddCalculationResultsData, in a fixed order, with one shared row index.
 */
using Autodesk.Revit.UI;
using MelreRel.ElementExtentions;

using Autodesk.Revit.DB;

using System;
using System.Linq;

using MelreRel.Revit.UnitUtilities;
using MelreRel.ElementUtils;
using MelreRel.Revit.Extentions.Common;
using System.Transactions;

using System.Data;
using MelreRel.Revit.BuildingEnergy.Analysis.StorageData;
using System.Runtime.CompilerServices;
using MelreRel.Licensing;

namespace MelreRel.Revit.BuildingEnergy.Analysis
{
    public partial class EnergyCalculator
    {
        /// <summary>
        /// Groups are ordered by department name, so result rows follow alphabetical department
        /// order rather than the order of the spaces.
        /// </summary>
        private void AddCalculationResultsData4DepartmentAnalysis(string field, ref int rowIndex)
        {
            // Per-area values are the summed load divided by the summed area after conversion to
            // square meters. For example, a department with Qh of 100 and 50 over 30 m² gets
            // Agregate_Qha = 150 / 30 = 5.
            var groupResults = (from item in _energyData.Spaces
                                let dep = item.SpatialElement.GetParameterValueString(EnergyParametersConstantsBE.Department_ParameterName)
                                orderby dep
                                group item by dep into g
                                let Agregate_Qh = g.Sum(item => item.Qh)
                                let Agregate_Qc = g.Sum(item => item.Qc)
                                let Agregate_Area1 = g.Sum(item => item.EnergyElement.Area)
                                let Agregate_Area = Agregate_Area1.DUT_SQUARE_METERS_FromApi()
                                let Agregate_Qha = Agregate_Qh / Agregate_Area
                                let Agregate_Qca = Agregate_Qc / Agregate_Area
                                select new AgregationData
                                {
                                    // The department value becomes the record key. The
                                    // heated-space merge below and the ElementNumber column both
                                    // match on it.
                                    Number = g.Key,
                                    Agregate_Qh = Agregate_Qh,
                                    Agregate_Qc = Agregate_Qc,
                                    Agregate_Area = Agregate_Area,
                                    Agregate_Qha = Agregate_Qha,
                                    Agregate_Qca = Agregate_Qca,
                                    Agregate_AreaU = 0, Agregate_Qhu = 0, Agregate_Qcu = 0
                                }).ToList();

            // This query repeats the grouping above but keeps only spaces that Get_WarmSpace
            // reports as warm. Its area is therefore the heated subset of each department's area.
            var warmSpaces = from item in _energyData.Spaces
                             let warm = Get_WarmSpace(item.SpatialElement)
                             where warm
                             let dep = item.SpatialElement.GetParameterValueString(EnergyParametersConstantsBE.Department_ParameterName)
                             orderby dep
                             group item by dep into g
                             let Agregate_Qh = g.Sum(item => item.Qh)
                             let Agregate_Qc = g.Sum(item => item.Qc)
                             let Agregate_AreaU1 = g.Sum(item => item.EnergyElement.Area)
                             let Agregate_AreaU = Agregate_AreaU1.DUT_SQUARE_METERS_FromApi()
                             let Agregate_Qhu = Agregate_Qh / Agregate_AreaU
                             let Agregate_Qcu = Agregate_Qc / Agregate_AreaU
                             select new
                             {
                                 number = g.Key, Agregate_Qh, Agregate_Qc, Agregate_AreaU, Agregate_Qhu, Agregate_Qcu
                             };

            foreach (var heatedGroup in warmSpaces)
            {
                // groupResults holds one entry per department key, and the warm departments are a
                // subset of those keys, so a match is expected here.
                var aggregations = groupResults.Where(arr => arr.Number == heatedGroup.number);
                if (aggregations.Count() == 1) // unikatowe wiersze w arkuszu kalkulacyjnym
                {
                    var aggregation = aggregations.FirstOrDefault();
                    // The heated-space values are copied onto the matching record from the full
                    // grouping.
                    aggregation.Agregate_AreaU = heatedGroup.Agregate_AreaU;
                    aggregation.Agregate_Qcu = heatedGroup.Agregate_Qcu;
                    aggregation.Agregate_Qhu = heatedGroup.Agregate_Qhu;
                }
            }

            foreach (var item in groupResults)
            {
                // A negative rowIndex means a new row is appended and labelled with the
                // department. Otherwise the index moves forward one row, so each department uses
                // the next existing row.
                if (rowIndex < 0)
                {
                    DataRow rw =  _calculationResults.NewRow();
                    rw["ElementNumber"] = item.Number;
                    _calculationResults.Rows.Add(rw);
                } else rowIndex = rowIndex + 1;
                // These eight calls pass rowIndex by reference in a fixed parameter order, and the
                // shared index carries over from one department to the next.
                AddCalculationResultsData(item.Agregate_Qh, EnergyParametersConstantsBE.Qh_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(item.Agregate_Qc, EnergyParametersConstantsBE.Qc_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(item.Agregate_Area, EnergyParametersConstantsBE.Area_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(item.Agregate_Qha, EnergyParametersConstantsBE.Qha_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(item.Agregate_Qca, EnergyParametersConstantsBE.Qca_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(item.Agregate_AreaU, EnergyParametersConstantsBE.AreaU_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(item.Agregate_Qhu, EnergyParametersConstantsBE.Qhu_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(item.Agregate_Qcu, EnergyParametersConstantsBE.Qcu_ParameterName, field, ref rowIndex);
            }
        }
    }
}
