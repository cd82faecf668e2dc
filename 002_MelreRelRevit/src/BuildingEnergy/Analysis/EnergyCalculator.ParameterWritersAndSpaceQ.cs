/*
 * Computes per-space energy totals and writes them onto Revit element parameters and into a
 * results table. CalculateQ4space drives the work: it looks up the space's Revit element, runs
 * CalculateQ4SurfaceElements on the additional objects, openings and surfaces, and sums their Qel,
 * Qpsi and Qg in plain, _wd and _we variants. It then stores those sums on the space and calls the
 * derived steps in a fixed order. GetGama*, GetAlpha and CalculateFi_gain4Element return factors
 * that fall back to 0 on failure. The AddCalculationResultsData* methods fill the shared
 * _calculationResults table, using a row cursor passed by ref.
 */
using Autodesk.Revit.DB;
using MelreRel.Revit.BuildingEnergy.Analysis.EnergyData;
using MelreRel.Revit.UnitUtilities;
using System.Reflection;
using System.Data;
using System.Linq;

using MelreRel.ElementUtils;
using MelreRel.Revit.Extentions.Common;

namespace MelreRel.Revit.BuildingEnergy.Analysis
{
  public partial class EnergyCalculator
  {
    /// <summary>
    /// Passes the value through DUT_KILOWATT_HOURS_ToApi before setting it. Does nothing when
    /// WriteParameterQ is off, the element is null or the element has no parameter with this name.
    /// </summary>
    public static void SetParameterQ(Element spatialElement, string parameterName, double value)
    {
      if (!WriteParameterQ)
      {
        return;
      }
      
      if (spatialElement is null)
      {
        return;
      }

      Parameter p = spatialElement.GetParameter(parameterName);
      if (p is not null)
      {
        p.Set(value.DUT_KILOWATT_HOURS_ToApi());
      }
    }

    /// <summary>
    /// Unlike the other writers, this one ignores WriteParameterQ, so angles are written whenever
    /// the element and the parameter exist.
    /// </summary>
    private static void SetParameterAngle(Element spatialElement, string parameterName, double value)
    {
      if (spatialElement is null)
      {
        return;
      }

      Parameter p = spatialElement.GetParameter(parameterName);
      if (p is not null)
      {
        p.Set(value.DUT_DEGREES_AND_MINUTES_ToApi());
      }
    }

    /// <summary>
    /// Sets the value exactly as passed, with no unit conversion.
    /// </summary>
    public static void SetParameterDouble(Element spatialElement, string parameterName, double value)
    {
      if (!WriteParameterQ)
      {
        return;
      }

      Parameter p = spatialElement.GetParameter(parameterName);
      if (p is not null)
      {
        p.Set(value);
      }
    }

    /// <summary>
    /// Converts the value with DUT_WATTS_ToApi before setting it.
    /// </summary>
    public static void SetParameterFi(Element spatialElement, string parameterName, double value)
    {
      if (!WriteParameterQ)
      {
        return;
      }

      Parameter p = spatialElement.GetParameter(parameterName);
      if (p is not null)
      {
        p.Set(value.DUT_WATTS_ToApi());
      }
    }

    /// <summary>
    /// Converts the value with DUT_WATTS_PER_SQUARE_METER_ToApi before setting it.
    /// </summary>
    public static void SetParameterIs(Element spatialElement, string parameterName, double value)
    {
      if (!WriteParameterQ)
      {
        return;
      }

      Parameter p = spatialElement.GetParameter(parameterName);
      if (p is not null)
      {
        p.Set(value.DUT_WATTS_PER_SQUARE_METER_ToApi());
      }
    }

    /// <summary>
    /// Returns the ratio Qgain / Q. For example, Qgain 500 and Q 2000 give 0.25. When |Q| is below
    /// 0.01 it returns 0 instead of dividing.
    /// </summary>
    private double GetGama(agaEnergyAnalysisSpace space)
    {
      try
      {
        // Guard division by near-zero values
        if (System.Math.Abs(space.Q) < 0.01)
        {
          return 0;
        }
        return space.Qgain / space.Q;
      }
      catch (System.Exception)
      {
      }

      return 0;
    }

    /// <summary>
    /// Same ratio using the _wd fields.
    /// </summary>
    private double GetGama_wd(agaEnergyAnalysisSpace space)
    {
      try
      {
        if (System.Math.Abs(space.Q_wd) < 0.01)
        {
          return 0;
        }
        return space.Qgain_wd / space.Q_wd;
      }
      catch (System.Exception)
      {
      }

      return 0;
    }

    /// <summary>
    /// Same ratio using the _we fields.
    /// </summary>
    private double GetGama_we(agaEnergyAnalysisSpace space)
    {
      try
      {
        if (System.Math.Abs(space.Q_we) < 0.01)
        {
          return 0;
        }
        return space.Qgain_we / space.Q_we;
      }
      catch (System.Exception)
      {
      }

      return 0;
    }

    /// <summary>
    /// Returns y + tau / Y. Outside seasonal mode this is 1 + tau/15, so tau 45 gives 4. In
    /// seasonal mode it is 0.8 + tau/30, so tau 45 gives 2.3.
    /// </summary>
    private double GetAlpha(agaEnergyAnalysisSpace space)
    {
      try
      {
        double x = space.tau;
        double y = 1;
        double Y = 15;
        if (this.SeasonCalculation)
        {
          y = 0.8;
          Y = 30;
        }

        // This check runs after the seasonal one, so the DIN divisor of 16 applies even in
        // seasonal mode while y stays 0.8. For example, tau 45 gives 0.8 + 45/16 = 3.6125.
        if (_calculationStandard == "DIN")
        {
          Y = 16;
        }

        return y + (x) / (Y);
      }
      catch (System.Exception)
      {
      }

      return 0;
    }

    private double CalculateFi_gain4Element(agaDataBase baseElement)
    {
      try
      {
        // SetFi_gain must run before Fi_gain is read. An exception here makes the method return 0.
        baseElement.SetFi_gain();
        return baseElement.Fi_gain;
      }
      catch (System.Exception)
      {
      }
      return 0;
    }

    private void CalculateQ4space(ref agaEnergyAnalysisSpace space)
    {

      double result_Qel = 0;
      double result_Qel_wd = 0;
      double result_Qel_we = 0;

      double Qpsi = 0;
      double Qpsi_wd = 0;
      double Qpsi_we = 0;

      double Qg = 0;
      double Qg_wd = 0;
      double Qg_we = 0;

      // se is null if the element is not found or is not a SpatialElement. SetParameterQ skips
      // null elements, so parameter writes are then silently dropped.
      SpatialElement se = CollectorUtils.GetElement(_document, space.EnergyElement.CADObjectUniqueId) as SpatialElement;
      if (space.AdditionalObjects != null)
      {
        foreach (agaEnergyAnalysisAdditionalObject o in space.AdditionalObjects)
        {
          CalculateQ4SurfaceElements(se, o);
          result_Qel += o.Qel; result_Qel_wd += o.Qel_wd; result_Qel_we += o.Qel_we;
          Qpsi += o.Qpsi; Qpsi_wd += o.Qpsi_wd; Qpsi_we += o.Qpsi_we;
          Qg += o.Qg; Qg_wd += o.Qg_wd; Qg_we += o.Qg_we;
        }
      }

      foreach (agaEnergyAnalysisSurface eas in space.Surfaces)
      {
        foreach (agaEnergyAnalysisOpening o in eas.Openings)
        {
          // The openings are computed first so that the projection below reads their fresh values.
          CalculateQ4SurfaceElements(se, o);
        }

        // The projection is lazy and is only enumerated by the loop below, after the openings have
        // been computed.
        var openingsContributions = eas.Openings.Select(item => new { item.Qel, item.Qpsi, item.Qel_wd, item.Qpsi_wd, item.Qel_we, item.Qpsi_we, item.Qg, item.Qg_wd, item.Qg_we });
        foreach (var c in openingsContributions)
        {
          result_Qel += c.Qel; result_Qel_wd += c.Qel_wd; result_Qel_we += c.Qel_we;
          Qpsi += c.Qpsi; Qpsi_wd += c.Qpsi_wd; Qpsi_we += c.Qpsi_we;
          Qg += c.Qg; Qg_wd += c.Qg_wd; Qg_we += c.Qg_we;
        }

        // Each surface's own contribution is added to the sums on top of its openings'
        // contributions.
        CalculateQ4SurfaceElements(se, eas);

        result_Qel += eas.Qel; result_Qel_wd += eas.Qel_wd; result_Qel_we += eas.Qel_we;
        Qpsi += eas.Qpsi; Qpsi_wd += eas.Qpsi_wd; Qpsi_we += eas.Qpsi_we;
        Qg += eas.Qg; Qg_wd += eas.Qg_wd; Qg_we += eas.Qg_we;
      }

      space.Qel = result_Qel; space.Qel_wd = result_Qel_wd; space.Qel_we = result_Qel_we;
      space.Qpsi = Qpsi; space.Qpsi_wd = Qpsi_wd; space.Qpsi_we = Qpsi_we;
      space.Qg = Qg; space.Qg_wd = Qg_wd; space.Qg_we = Qg_we;

      // Only the plain variants go to parameters. The _wd and _we sums stay on the space object.
      SetParameterQ(se, EnergyParametersConstantsBE.Qel_ParameterName, result_Qel);
      SetParameterQ(se, EnergyParametersConstantsBE.Qpsi_ParameterName, Qpsi);
      SetParameterQ(se, EnergyParametersConstantsBE.Qg_ParameterName, Qg);

      // SetQtr runs after the sums were stored on the space just above.
      space.SetQtr();
      SetParameterQ(se, EnergyParametersConstantsBE.Qtr_ParameterName, space.Qtr);

      SetQev(ref space);
      SetQin(ref space);
      SetQnv(ref space);
      SetQde(ref space);

      // The space's Qve and Q are computed only after the four Set* calls above. The solar,
      // inner-source, gain, eta and Qh steps run after Q is set.
      space.SetQve();
      SetParameterQ(se, EnergyParametersConstantsBE.Qve_ParameterName, space.Qve);

      space.SetQ();
      SetParameterQ(se, EnergyParametersConstantsBE.Q_ParameterName, space.Q);

      SetSolQ(ref space);
      SetInnerSourcesQ(ref space);
      SetGain(ref space);
      SetEta_gn(ref space);
      SetQh(ref space);
    }

    /// <summary>
    /// Any exception from the three calculations is swallowed. Values already assigned before the
    /// failure stay on the element.
    /// </summary>
    private void CalculateQ4SurfaceElements(SpatialElement se, agaDataBase baseElement)
    {
      try
      {
        CalculateQ("Qel", baseElement.Hel, se, ref baseElement);
        CalculateQ("Qpsi", baseElement.Hpsi, se, ref baseElement);

        CalculateQg(se, ref baseElement);
      }
      catch
      {
      }
    }

    /// <summary>
    /// A negative rowIndex means a first pass. In that case the method appends a new row whose
    /// ParameterName is the field name, with the space's public field value read by reflection and
    /// stored as text. Otherwise it updates the row at the cursor.
    /// </summary>
    private void AddCalculationResultsData(agaEnergyAnalysisSpace space, string parameterName, string field, ref int rowIndex)
    {
      if (rowIndex < 0)
      {
        DataRow row = _calculationResults.NewRow();
        FieldInfo fieldInfo = typeof(agaEnergyAnalysisSpace).GetField(parameterName);
        row["ParameterName"] = parameterName;
        row[field] = fieldInfo.GetValue(space).ToString();
        _calculationResults.Rows.Add(row);
      }
      else
      {
        DataRow row = _calculationResults.Rows[rowIndex];
        FieldInfo fieldInfo = typeof(agaEnergyAnalysisSpace).GetField(parameterName);
        // On a name mismatch the cell is left unchanged, but the cursor still advances. This keeps
        // the rows aligned with the order of the calls.
        if (row["ParameterName"].ToString() == parameterName)
        {
          row[field] = fieldInfo.GetValue(space).ToString();
        }
        rowIndex += 1;
      }
    }

    private void AddCalculationResultsDataString(double value, string parameterName, string field, ref int rowIndex)
    {
      // The value is rounded to 3 decimals before storing. For example, 12.34567 becomes 12.346,
      // which is stored here as text.
      double p = System.Math.Round(value, 3);

      if (rowIndex < 0)
      {
        DataRow row = _calculationResults.NewRow();
        FieldInfo fieldInfo = typeof(agaEnergyAnalysisSpace).GetField(parameterName);
        row["ParameterName"] = parameterName;
        row[field] = p.ToString();
        _calculationResults.Rows.Add(row);
      }
      else
      {
        DataRow row = _calculationResults.Rows[rowIndex];
        FieldInfo fieldInfo = typeof(agaEnergyAnalysisSpace).GetField(parameterName);
        if (row["ParameterName"].ToString() == parameterName)
        {
          row[field] = p.ToString();
        }
        rowIndex += 1;
      }
    }

    /// <summary>
    /// Same cursor logic as the string overload, but the rounded number is stored as a double
    /// rather than as text.
    /// </summary>
    private void AddCalculationResultsData(double value, string parameterName, string field, ref int rowIndex)
    {
      double p = System.Math.Round(value, 3);

      if (rowIndex < 0)
      {
        DataRow row = _calculationResults.NewRow();
        FieldInfo fieldInfo = typeof(agaEnergyAnalysisSpace).GetField(parameterName);
        row["ParameterName"] = parameterName;
        row[field] = p;
        _calculationResults.Rows.Add(row);
      }
      else
      {
        DataRow row = _calculationResults.Rows[rowIndex];
        FieldInfo fieldInfo = typeof(agaEnergyAnalysisSpace).GetField(parameterName);
        if (row["ParameterName"].ToString() == parameterName)
        {
          row[field] = p;
        }
        rowIndex += 1;
      }
    }

    /// <summary>
    /// Searches the spaces one by one by UniqueId. Returns null if no space matches or if the
    /// lookup throws.
    /// </summary>
    private agaEnergyAnalysisSpace GetEnergyAnalysisSpace(SpatialElement spatialElement)
    {
      try
      {
        string uniqueId = spatialElement.UniqueId;
        foreach (agaEnergyAnalysisSpace space in _energyData.Spaces)
        {
          if (space.SpatialElement.UniqueId == uniqueId)
          {
            return space;
          }
        }
      }
      catch (System.Exception)
      {
      }

      return null;
    }
  }
}
