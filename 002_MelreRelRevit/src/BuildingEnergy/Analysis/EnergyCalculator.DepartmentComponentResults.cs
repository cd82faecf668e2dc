/*
 * Summarizes energy results per department: the spaces in _energyData are grouped by the string
 * value of their department parameter, and each load quantity is summed within each group together
 * with its _wd and _we variants. The sums are then handed one at a time to
 * AddCalculationResultsData, along with the caller's field name. The method works on a shared
 * cursor, rowIndex, passed by reference. A negative value makes it append one new row per
 * department to _calculationResults, and any other value makes it step the cursor by one per
 * department. Departments are processed in ascending order of their department string.
 */
using System.Linq;
using MelreRel.Revit.Extentions.Common;
using Autodesk.Revit.DB.Mechanical;

namespace MelreRel.Revit.BuildingEnergy.Analysis
{
    /// <summary>
    /// Class for energy analysis
    /// </summary>
    public partial class EnergyCalculator
    {
        #region Вспомогательные методы анализа

        /// <summary>
        /// Runs the department pass. field is forwarded unchanged to every
        /// AddCalculationResultsData call, and rowIndex selects the mode: negative means append
        /// rows, zero or above means advance the index. Because rowIndex is passed by reference,
        /// the caller sees its final position after all departments. Any change
        /// AddCalculationResultsData makes to it also carries into the next department's branch
        /// test. With no spaces the loop body never runs, so no row is added and rowIndex comes
        /// back as it went in.
        /// </summary>
        private void AddCalculationResultsData4DepartmentAnalysis_120120(string field, ref int rowIndex)
        {
            // The query is deferred: parameters are read and sums computed only when the foreach
            // below enumerates it, which it does once. Sorting by dep before grouping matters,
            // because LINQ to Objects emits groups in the order their first element appears, so
            // the groups come out in ascending key order. Example: spaces tagged B, A, B yield two
            // groups, A with one space and then B with two. Spaces whose lookup returns the same
            // string merge into one department wherever they sit in the list.
            var
                departmentTotals = 
                                    (
                                        from l1 
                                        in _energyData.Spaces
                                        let dep = MelreRel.ElementUtils.ParameterUtilsAc.GetParameterValueString(l1.SpatialElement,
                                                    EnergyParametersConstantsBE.Department_ParameterName)
                                        orderby dep
                                        group l1 by dep
                                        into g1
                                        select new
                                        {
                                            // Number holds the department string, not a space
                                            // number, and it becomes the ElementNumber cell of a
                                            // new row. Each following property is the plain sum of
                                            // that member over the group's spaces. For example,
                                            // two spaces with Qh 10 and 15 give Qh 25. A group
                                            // always has at least one space, so no total is an
                                            // empty sum.
                                            Number = g1.Key,
                                            Q = g1.Sum(item => item.Q),
                                            Q_wd = g1.Sum(item => item.Q_wd),
                                            Q_we = g1.Sum(item => item.Q_we),
                                            Qap = g1.Sum(item => item.Qap),
                                            Qap_wd = g1.Sum(item => item.Qap_wd),
                                            Qap_we = g1.Sum(item => item.Qap_we),
                                            Qde = g1.Sum(item => item.Qde),
                                            Qde_wd = g1.Sum(item => item.Qde_wd),
                                            Qde_we = g1.Sum(item => item.Qde_we),
                                            Qel = g1.Sum(item => item.Qel),
                                            Qel_wd = g1.Sum(item => item.Qel_wd),
                                            Qel_we = g1.Sum(item => item.Qel_we),
                                            Qem = g1.Sum(item => item.Qem),
                                            Qem_wd = g1.Sum(item => item.Qem_wd),
                                            Qem_we = g1.Sum(item => item.Qem_we),
                                            Qeq = g1.Sum(item => item.Qeq),
                                            Qeq_wd = g1.Sum(item => item.Qeq_wd),
                                            Qeq_we = g1.Sum(item => item.Qeq_we),
                                            Qev = g1.Sum(item => item.Qev),
                                            Qev_wd = g1.Sum(item => item.Qev_wd),
                                            Qev_we = g1.Sum(item => item.Qev_we),
                                            Qg = g1.Sum(item => item.Qg),
                                            Qg_wd = g1.Sum(item => item.Qg_wd),
                                            Qg_we = g1.Sum(item => item.Qg_we),
                                            Qgain = g1.Sum(item => item.Qgain),
                                            Qgain_wd = g1.Sum(item => item.Qgain_wd),
                                            Qgain_we = g1.Sum(item => item.Qgain_we),
                                            Qh = g1.Sum(item => item.Qh),
                                            Qh_wd = g1.Sum(item => item.Qh_wd),
                                            Qh_we = g1.Sum(item => item.Qh_we),
                                            Qc = g1.Sum(item => item.Qc),
                                            Qc_wd = g1.Sum(item => item.Qc_wd),
                                            Qc_we = g1.Sum(item => item.Qc_we),
                                            Qhw = g1.Sum(item => item.Qhw),
                                            Qhw_wd = g1.Sum(item => item.Qhw_wd),
                                            Qhw_we = g1.Sum(item => item.Qhw_we),
                                            Qin = g1.Sum(item => item.Qin),
                                            Qin_wd = g1.Sum(item => item.Qin_wd),
                                            Qin_we = g1.Sum(item => item.Qin_we),
                                            Qnv = g1.Sum(item => item.Qnv),
                                            Qnv_wd = g1.Sum(item => item.Qnv_wd),
                                            Qnv_we = g1.Sum(item => item.Qnv_we),
                                            Qoc = g1.Sum(item => item.Qoc),
                                            Qoc_wd = g1.Sum(item => item.Qoc_wd),
                                            Qoc_we = g1.Sum(item => item.Qoc_we),
                                            Qint = g1.Sum(item => item.Qint),
                                            Qint_wd = g1.Sum(item => item.Qint_wd),
                                            Qint_we = g1.Sum(item => item.Qint_we),
                                            Qpsi = g1.Sum(item => item.Qpsi),
                                            Qpsi_wd = g1.Sum(item => item.Qpsi_wd),
                                            Qpsi_we = g1.Sum(item => item.Qpsi_we),
                                            Qso = g1.Sum(item => item.Qso),
                                            Qso_wd = g1.Sum(item => item.Qso_wd),
                                            Qso_we = g1.Sum(item => item.Qso_we),
                                            Qsop = g1.Sum(item => item.Qsop),
                                            Qsop_wd = g1.Sum(item => item.Qsop_wd),
                                            Qsop_we = g1.Sum(item => item.Qsop_we),
                                            Qsol = g1.Sum(item => item.Qsol),
                                            Qsol_wd = g1.Sum(item => item.Qsol_wd),
                                            Qsol_we = g1.Sum(item => item.Qsol_we),
                                            Qve = g1.Sum(item => item.Qve),
                                            Qve_wd = g1.Sum(item => item.Qve_wd),
                                            Qve_we = g1.Sum(item => item.Qve_we),
                                            Qtr = g1.Sum(item => item.Qtr),
                                            Qtr_wd = g1.Sum(item => item.Qtr_wd),
                                            Qtr_we = g1.Sum(item => item.Qtr_we),
                                        }
                                    );
            // One pass per department in sorted order. Each pass first settles the row (append a
            // new one, or advance the index) and then writes the 66 totals, 22 quantities with
            // three variants each.
            foreach (var l1 in departmentTotals)
            {
                // add row or increment rowIndex
                if (rowIndex < 0)
                {
                    // Append mode: the row is created from the table's schema, so
                    // _calculationResults must already have an ElementNumber column, or the
                    // indexer assignment on the next line throws.
                    var row = _calculationResults.NewRow();
                    row[@"ElementNumber"] = l1.Number; // <===== DEPARTMENT

                    // The row joins the table before the data calls below run. rowIndex itself is
                    // not touched in this branch, so unless those calls change it, it stays
                    // negative and the next department appends another row.
                    _calculationResults.Rows.Add(row);
                }
                else
                {
                    // Index mode: no row is created, and the cursor moves one step per department
                    // before its values are written. Example: entering with rowIndex 4 and three
                    // departments, and with AddCalculationResultsData leaving the index alone, the
                    // departments see 5, 6 and 7, and the caller gets back 7.
                    rowIndex += 1;
                }
                // data columns
                AddCalculationResultsData(l1.Q, EnergyParametersConstantsBE.Q_ParameterName, field, ref rowIndex);
                // Each quantity is written as a triple: the base value, then its _wd and its _we
                // variant, each paired with its matching EnergyParametersConstantsBE name. Pairing
                // a value with the wrong name constant here would record one quantity's sum under
                // another quantity's name.
                AddCalculationResultsData(l1.Q_wd, EnergyParametersConstantsBE.Q_wd_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Q_we, EnergyParametersConstantsBE.Q_we_ParameterName, field, ref rowIndex);

                // The remaining triples repeat the same pattern. Adding a quantity needs both a
                // Sum in the query's select and a triple here, since the anonymous type carries
                // only what the select lists.
                AddCalculationResultsData(l1.Qap, EnergyParametersConstantsBE.Qap_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qap_wd, EnergyParametersConstantsBE.Qap_wd_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qap_we, EnergyParametersConstantsBE.Qap_we_ParameterName, field, ref rowIndex);

                AddCalculationResultsData(l1.Qde, EnergyParametersConstantsBE.Qde_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qde_wd, EnergyParametersConstantsBE.Qde_wd_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qde_we, EnergyParametersConstantsBE.Qde_we_ParameterName, field, ref rowIndex);

                AddCalculationResultsData(l1.Qel, EnergyParametersConstantsBE.Qel_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qel_wd, EnergyParametersConstantsBE.Qel_wd_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qel_we, EnergyParametersConstantsBE.Qel_we_ParameterName, field, ref rowIndex);

                AddCalculationResultsData(l1.Qem, EnergyParametersConstantsBE.Qem_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qem_wd, EnergyParametersConstantsBE.Qem_wd_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qem_we, EnergyParametersConstantsBE.Qem_we_ParameterName, field, ref rowIndex);

                AddCalculationResultsData(l1.Qeq, EnergyParametersConstantsBE.Qeq_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qeq_wd, EnergyParametersConstantsBE.Qeq_wd_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qeq_we, EnergyParametersConstantsBE.Qeq_we_ParameterName, field, ref rowIndex);

                AddCalculationResultsData(l1.Qev, EnergyParametersConstantsBE.Qev_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qev_wd, EnergyParametersConstantsBE.Qev_wd_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qev_we, EnergyParametersConstantsBE.Qev_we_ParameterName, field, ref rowIndex);

                AddCalculationResultsData(l1.Qg, EnergyParametersConstantsBE.Qg_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qg_wd, EnergyParametersConstantsBE.Qg_wd_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qg_we, EnergyParametersConstantsBE.Qg_we_ParameterName, field, ref rowIndex);

                AddCalculationResultsData(l1.Qgain, EnergyParametersConstantsBE.Qgain_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qgain_wd, EnergyParametersConstantsBE.Qgain_wd_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qgain_we, EnergyParametersConstantsBE.Qgain_we_ParameterName, field, ref rowIndex);

                // Every call in this block receives the same field and the same rowIndex
                // reference. Within one department they all see the position settled at the top of
                // the loop, unless one of them moves it for the rest.
                AddCalculationResultsData(l1.Qh, EnergyParametersConstantsBE.Qh_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qh_wd, EnergyParametersConstantsBE.Qh_wd_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qh_we, EnergyParametersConstantsBE.Qh_we_ParameterName, field, ref rowIndex);

                AddCalculationResultsData(l1.Qc, EnergyParametersConstantsBE.Qc_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qc_wd, EnergyParametersConstantsBE.Qc_wd_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qc_we, EnergyParametersConstantsBE.Qc_we_ParameterName, field, ref rowIndex);

                AddCalculationResultsData(l1.Qhw, EnergyParametersConstantsBE.Qhw_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qhw_wd, EnergyParametersConstantsBE.Qhw_wd_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qhw_we, EnergyParametersConstantsBE.Qhw_we_ParameterName, field, ref rowIndex);

                // What links each call to its total is the member read from l1, not the call's
                // position. The calls may be reordered without changing which sum goes with which
                // name, as long as each value stays next to its own name constant.
                AddCalculationResultsData(l1.Qin, EnergyParametersConstantsBE.Qin_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qin_wd, EnergyParametersConstantsBE.Qin_wd_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qin_we, EnergyParametersConstantsBE.Qin_we_ParameterName, field, ref rowIndex);

                AddCalculationResultsData(l1.Qnv, EnergyParametersConstantsBE.Qnv_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qnv_wd, EnergyParametersConstantsBE.Qnv_wd_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qnv_we, EnergyParametersConstantsBE.Qnv_we_ParameterName, field, ref rowIndex);

                AddCalculationResultsData(l1.Qoc, EnergyParametersConstantsBE.Qoc_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qoc_wd, EnergyParametersConstantsBE.Qoc_wd_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qoc_we, EnergyParametersConstantsBE.Qoc_we_ParameterName, field, ref rowIndex);

                AddCalculationResultsData(l1.Qint, EnergyParametersConstantsBE.Qint_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qint_wd, EnergyParametersConstantsBE.Qint_wd_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qint_we, EnergyParametersConstantsBE.Qint_we_ParameterName, field, ref rowIndex);

                AddCalculationResultsData(l1.Qpsi, EnergyParametersConstantsBE.Qpsi_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qpsi_wd, EnergyParametersConstantsBE.Qpsi_wd_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qpsi_we, EnergyParametersConstantsBE.Qpsi_we_ParameterName, field, ref rowIndex);

                AddCalculationResultsData(l1.Qso, EnergyParametersConstantsBE.Qso_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qso_wd, EnergyParametersConstantsBE.Qso_wd_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qso_we, EnergyParametersConstantsBE.Qso_we_ParameterName, field, ref rowIndex);

                AddCalculationResultsData(l1.Qsop, EnergyParametersConstantsBE.Qsop_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qsop_wd, EnergyParametersConstantsBE.Qsop_wd_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qsop_we, EnergyParametersConstantsBE.Qsop_we_ParameterName, field, ref rowIndex);

                AddCalculationResultsData(l1.Qsol, EnergyParametersConstantsBE.Qsol_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qsol_wd, EnergyParametersConstantsBE.Qsol_wd_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qsol_we, EnergyParametersConstantsBE.Qsol_we_ParameterName, field, ref rowIndex);

                AddCalculationResultsData(l1.Qve, EnergyParametersConstantsBE.Qve_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qve_wd, EnergyParametersConstantsBE.Qve_wd_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qve_we, EnergyParametersConstantsBE.Qve_we_ParameterName, field, ref rowIndex);

                // The Qtr triple closes the department. On the next iteration the rowIndex test
                // runs again with whatever value these calls left behind.
                AddCalculationResultsData(l1.Qtr, EnergyParametersConstantsBE.Qtr_ParameterName, field, ref rowIndex);
                AddCalculationResultsData(l1.Qtr_wd, EnergyParametersConstantsBE.Qtr_wd_ParameterName, field, ref rowIndex);
                // After the last department the loop ends. rowIndex holds its final position for
                // the caller, and in append mode the table holds one new row per distinct
                // department string.
                AddCalculationResultsData(l1.Qtr_we, EnergyParametersConstantsBE.Qtr_we_ParameterName, field, ref rowIndex);
            }
        }
        #endregion
    }
}
