/*
 * Sums the heat-transfer values of a space from its additional objects, openings and surfaces,
 * stores the totals on the space and optionally on the Revit element, and then recalculates
 * ventilation-related values. It also runs the per-space Q recalculation with progress reporting.
 * Monthly results go into a DataTable with twelve month columns, which is then exported to Excel.
 * InitCalculationResults must run before SaveCalculationResults, and firstRound marks the call
 * that appends the ProjectInfo row. Export2Excel disposes the table, so a new run needs
 * InitCalculationResults again.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Linq;
using MelreRel.ElementUtils;
using MelreRel.Revit.Extentions.Common;
using MelreRel.Revit.BuildingEnergy.Analysis.EnergyData;
using MelreRel.Utilities;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.UI.Events;
using System.Data.SqlTypes;
using System.Windows.Forms;
using Ac.Mui;
using MelreRel.ProgressBar;
using System.Data;
using MelreRel.Revit.Extentions.Export;

namespace MelreRel.Revit.BuildingEnergy.Analysis
{
    public partial class EnergyCalculator
    {
        /// <summary>
        /// Totals are built up in local variables and assigned to space only after all parts are
        /// processed. updateParameters controls writing most totals to the element's parameters,
        /// while recalculateVentilation writes Hve to the element on its own.
        /// </summary>
        public void CalculateEnergy4Space(ref agaEnergyAnalysisSpace space, bool updateParameters, bool recalculateVentilation = true, bool calculateSol = true)
        {
            // Each H total gains a part's H only when that part's matching P is nonzero (see
            // AddHvalue), while the P, Cm and Am totals add every part.
            double Hel = 0;
            double Hg = 0;
            double Hge = 0;
            double Hgi = 0;
            double Hpsi = 0;
            double Pel= 0;
            double Pg= 0;
            double Ppsi= 0;
            double Cm = 0;
            double Am = 0;

            // The element is looked up by the space's stored unique id. The as cast yields null if
            // the found element is not a SpatialElement, and that value is passed on to every
            // CalculateEnergy call and parameter write below.
            SpatialElement spatialElement = ElementUtils.CollectorUtils.GetElement(_document, space.EnergyElement.CADObjectUniqueId) as SpatialElement;
            // A null AdditionalObjects collection is skipped, while surfaces are always iterated.
            if (space.AdditionalObjects != null)
            {
                foreach (var additionalObject in space.AdditionalObjects)
                {
                    CalculateEnergy(spatialElement, additionalObject);
                    AddHvalue(ref Hel, additionalObject.Hel, additionalObject.Pel);
                    AddHvalue(ref Hpsi, additionalObject.Hpsi, additionalObject.Ppsi);
                    AddHvalue(ref Hg, additionalObject.Hg, additionalObject.Pg);
                    // Hge and Hgi are gated by the same Pg as Hg.
                    AddHvalue(ref Hge, additionalObject.Hge, additionalObject.Pg);
                    AddHvalue(ref Hgi, additionalObject.Hgi, additionalObject.Pg);
                    Pel = Pel + additionalObject.Pel;
                    Pg = Pg + additionalObject.Pg;
                    Ppsi = Ppsi + additionalObject.Ppsi;
                    Cm = Cm + additionalObject.Cm;
                    Am = Am + additionalObject.Am;
                }
            }
            foreach (agaEnergyAnalysisSurface surface in space.Surfaces)
            {
                // All openings of a surface are calculated before they are summed and before the
                // surface itself is calculated.
                foreach (var opening in surface.Openings)
                {
                    CalculateEnergy(spatialElement, opening);
                }
                // The projection carries no Hge or Hgi, so openings add to Hel, Hpsi and Hg but
                // leave the Hge and Hgi totals untouched.
                foreach (var systemElement in (
                    from items in surface.Openings
                    select new { Hel = items.Hel, Hg = items.Hg, Hpsi = items.Hpsi,
                    Pel = items.Pel, Pg = items.Pg, Ppsi = items.Ppsi, Cm = items.Cm, Am = items.Am})) {
                    AddHvalue(ref Hel, systemElement.Hel, systemElement.Pel);
                    AddHvalue(ref Hpsi, systemElement.Hpsi, systemElement.Ppsi);
                    AddHvalue(ref Hg, systemElement.Hg, systemElement.Pg);
                    Pel = Pel + systemElement.Pel;
                    Pg = Pg + systemElement.Pg;
                    Ppsi = Ppsi + systemElement.Ppsi;
                    Cm = Cm + systemElement.Cm;
                    Am = Am + systemElement.Am;
                }
                CalculateEnergy(spatialElement, surface);
                AddHvalue(ref Hel, surface.Hel, surface.Pel);
                AddHvalue(ref Hpsi, surface.Hpsi, surface.Ppsi);
                AddHvalue(ref Hg, surface.Hg, surface.Pg);
                AddHvalue(ref Hge, surface.Hge, surface.Pg);
                AddHvalue(ref Hgi, surface.Hgi, surface.Pg);
                Pel = Pel + surface.Pel;
                Pg = Pg + surface.Pg;
                Ppsi = Ppsi + surface.Ppsi;
                Cm = Cm + surface.Cm;
                Am = Am + surface.Am;
            }
            space.Hel = Hel;
            space.Hg = Hg;
            space.Hge = Hge;
            space.Hgi = Hgi;
            space.Hpsi = Hpsi;
            space.Pel = Pel;
            // Once any part's Pg is NaN the sum stays NaN (for example 3 + NaN = NaN), and
            // space.Pg then keeps its earlier value instead of being overwritten.
            if (!(double.IsNaN(Pg)))
            {
                space.Pg = Pg;
            }
            space.Ppsi = Ppsi;
            space.Cm = Cm;
            space.Am = Am;

            // vytvořeno pro ukládání informací o a vlastnosti místnosti

            if (updateParameters)
            {
                ParameterUtilsAc.SetParameterValue(spatialElement, EnergyParametersConstantsBE.Hel_ParameterName, Hel);
                ParameterUtilsAc.SetParameterValue(spatialElement, EnergyParametersConstantsBE.Hg_ParameterName, Hg);
                ParameterUtilsAc.SetParameterValue(spatialElement, EnergyParametersConstantsBE.Hge_ParameterName, Hge);
                ParameterUtilsAc.SetParameterValue(spatialElement, EnergyParametersConstantsBE.Hgi_ParameterName, Hgi);
                ParameterUtilsAc.SetParameterValue(spatialElement, EnergyParametersConstantsBE.Hpsi_ParameterName, Hpsi);
                ParameterUtilsAc.SetParameterValue(spatialElement, EnergyParametersConstantsBE.Cm_ParameterName, Cm);
                // Htr is read from the space after its totals were assigned above.
                double Htr = space.GetHtr();
                ParameterUtilsAc.SetParameterValue(spatialElement, EnergyParametersConstantsBE.Htr_ParameterName, Htr);

                // P values go through SetParameterP rather than SetParameterValue, and Pg is
                // skipped when NaN, matching the space assignment above.
                SetParameterP(spatialElement, EnergyParametersConstantsBE.Pel_ParameterName, Pel);
                SetParameterP(spatialElement, EnergyParametersConstantsBE.Ppsi_ParameterName, Ppsi);
                if (!(double.IsNaN(Pg)))
                {
                    SetParameterP(spatialElement, EnergyParametersConstantsBE.Pg_ParameterName, Pg);
                }
            }
            if (recalculateVentilation)
            {
                // These run in this fixed order. Hve is then read from the space and written to
                // the element even when updateParameters is false.
                SetHev(ref space);
                SetHin(ref space);
                SetHnv(ref space);
                SetHde(ref space);
                double Hve = space.GetHve();
                ParameterUtilsAc.SetParameterValue(spatialElement, EnergyParametersConstantsBE.Hve_ParameterName, Hve);
                CalculateAndSetPh(space);
                CalculatePrh(ref space);
                SetTau(ref space);
            }
        }
        /// <summary>
        /// Adds H to the running total only when the absolute value of P exceeds 0.001. For
        /// example, H = 2.5 with P = 0.0005 is dropped, while with P = 0.002 it is added. Callers
        /// still add P itself to its own total unconditionally.
        /// </summary>
        private void AddHvalue(ref double spaceH, double H, double P)
        {

            if (Math.Abs(P) > 0.001)
            {
                spaceH = spaceH + H;
            }
        }

        /// <summary>
        /// Replaces any earlier IsCalculator and returns the result of its Init with the UI
        /// application and library location.
        /// </summary>
        public bool InitIsCalculator(string libraryLocation)
        {
            _IsCalculator = new IsCalculator();
            return _IsCalculator.Init(_uiApp, libraryLocation);
        }
        /// <summary>
        /// Runs CalculateQ4space for each space with one progress step per space, then aggregates
        /// the results over the document through AgregateQ.
        /// </summary>
        public void RecalculateQ()
        {
            Progress.SetStatus(Localization.GetString("message004"));
            Progress.ProgressInit(_energyData.Spaces.Count);
            foreach (agaEnergyAnalysisSpace asSpace in _energyData.Spaces)
            {
                // A foreach iteration variable cannot be passed by ref, so it is copied to a local
                // first.
                agaEnergyAnalysisSpace space = asSpace;
                // Reading the number may throw, for example when SpatialElement is null, and the
                // failure only costs the progress comment.
                try
                {
                    Progress.SetComment(asSpace.SpatialElement.Number);
                }
                catch { }
                CalculateQ4space(ref space);
                Progress.ProgressNext();
            }
            Progress.SetComment("");
            Progress.ProgressMargue();
            Progress.SetStatus(Localization.GetString("message020"));

            _energyData.AgregateQ(_document);
            Progress.SetComment("");
            Progress.ProgressMargue();
            Progress.SetStatus(Localization.GetString("messageProceedingData"));
        }
        public void InitCalculationResults()
        {
            // Replaces any previous table. Its month column names M01 to M12 must match the names
            // SaveCalculationResults builds.
            _calculationResults = new DataTable();
            _calculationResults.Columns.Add("ElementNumber");
            _calculationResults.Columns.Add("ParameterName");
            _calculationResults.Columns.Add("M01", typeof(double));
            _calculationResults.Columns.Add("M02", typeof(double));
            _calculationResults.Columns.Add("M03", typeof(double));
            _calculationResults.Columns.Add("M04", typeof(double));
            _calculationResults.Columns.Add("M05", typeof(double));
            _calculationResults.Columns.Add("M06", typeof(double));
            _calculationResults.Columns.Add("M07", typeof(double));
            _calculationResults.Columns.Add("M08", typeof(double));
            _calculationResults.Columns.Add("M09", typeof(double));
            _calculationResults.Columns.Add("M10", typeof(double));
            _calculationResults.Columns.Add("M11", typeof(double));
            _calculationResults.Columns.Add("M12", typeof(double));
        }
        public void Export2Excel()
        {
            // After export the table is disposed and set to null, so InitCalculationResults must
            // be called before saving results again.
            Excel.ExportToExcel(_calculationResults);
            _calculationResults.Dispose();
            _calculationResults = null;
            GC.Collect();
        }
        public void SaveCalculationResults(int month, bool firstRound)
        {
            Progress.SetStatus(Localization.GetString("message021"));
            // On the first round row stays -10 and a new ProjectInfo row is appended. On later
            // rounds row becomes 1, the index after the ProjectInfo row that the first round added
            // at index 0 of the fresh table.
            int row = -10;
            if (!(firstRound)) { row = 0; }
            // The month is zero-padded to two digits, so 3 gives M03, and values outside 1 to 12
            // name no column of the table.
            string MonthString = "M" + string.Format("{0:00}", month);
            if (row < 0)
            {
                var rowa = _calculationResults.NewRow();
                rowa["ElementNumber"] = "ProjectInfo";
                _calculationResults.Rows.Add(rowa);
            }
            else {
                row = row + 1;
            }
            // The outdoor temperature is read from the project information in Celsius.
            double Teta_eA = GetTetaCelcius(_document.ProjectInformation, EnergyParametersConstantsBE.Teta_et_ParameterName);
            // row is passed by ref through each call below, so every month walks the same call
            // sequence.
            AddCalculationResultsData(Teta_eA, EnergyParametersConstantsBE.Teta_et_ParameterName, MonthString, ref row);

            //ProjectInfo
            AddCalculationResultsData(_energyData.Agregate_Qh, EnergyParametersConstantsBE.Qh_ParameterName, MonthString, ref row);
            AddCalculationResultsData(_energyData.Agregate_Qc, EnergyParametersConstantsBE.Qc_ParameterName, MonthString, ref row);
            AddCalculationResultsData(_energyData.Agregate_Area, EnergyParametersConstantsBE.Area_ParameterName, MonthString, ref row);
            AddCalculationResultsData(_energyData.Agregate_Qha, EnergyParametersConstantsBE.Qha_ParameterName, MonthString, ref row);
            AddCalculationResultsData(_energyData.Agregate_Qca, EnergyParametersConstantsBE.Qca_ParameterName, MonthString, ref row);
            AddCalculationResultsData(_energyData.Agregate_AreaU, EnergyParametersConstantsBE.AreaU_ParameterName, MonthString, ref row);
            AddCalculationResultsData(_energyData.Agregate_Qhu, EnergyParametersConstantsBE.Qhu_ParameterName, MonthString, ref row);
            AddCalculationResultsData(_energyData.Agregate_Qcu, EnergyParametersConstantsBE.Qcu_ParameterName, MonthString, ref row);
            // Department analysis takes precedence over space analysis, and when neither flag is
            // set only the project rows are written.
            if (bDepartmentAnalysis)
            {
                AddCalculationResultsData4DepartmentAnalysis(MonthString, ref row);
            }
            else if (bSpaceAnalysis)
            {
                foreach (agaEnergyAnalysisSpace space in _energyData.Spaces)
                {
                    AddCalculationResultsData(space, MonthString, ref row);
                }
            }
            Progress.SetComment("");
            Progress.ProgressMargue();
            Progress.SetStatus(Localization.GetString("messageProceedingData"));
        }


    }
}
