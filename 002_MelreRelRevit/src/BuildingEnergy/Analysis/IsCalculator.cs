/*
 * Looks up monthly Is values for exterior walls, roofs and their openings from a text file in a
 * normative library. Init must succeed first: it locates the library directory and file and loads
 * the file into a DataTable with Orientation, Inclination and per-month columns. The public GetIs
 * takes the facing vector from the Revit element and labels the result SOL or SOP. The private
 * GetIs filters rows by orientation, sorted by inclination, and interpolates on the element's
 * tilt; GetValue reads the single horizontal row. Every lookup returns 0 when an exception occurs.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.UI;
using MelreRel.Revit.Extentions;
using MelreRel.Revit.Extentions.Common;
using MelreRel.Revit.Extentions.Common.Normatives;
using MelreRel.Revit.Extentions.Utilities;
using MelreRel.Revit.BuildingEnergy.Analysis.EnergyData;


namespace MelreRel.Revit.BuildingEnergy.Analysis
{
    public class IsCalculator
    {
        /// <summary>
        /// Undefined is reported when no value applies. SOL is set for curtain walls, doors and
        /// windows, and SOP for other walls.
        /// </summary>
        public enum ResultType
        {
            Undefined = 0,
            SOL = 1,
            SOP = 2
        }

        #region Fields
        private string _libraryLocation = null;
        private string _fullFileName = null;
        private DataTable _dataTable = null;
        private UIApplication _uiApp = null;
        private Document _document = null;

        private Extentions.Common.Controls.DataReaderData _dataReaderData = null;

        /// <summary>
        /// Column names and cell values the loaded table must use. Month 3 reads column I03, and
        /// the horizontal data sits in the row whose Orientation is H, which is used when an
        /// element's orientation is T.
        /// </summary>
        string _field_Orientation = "Orientation";
        string _field_Inclination = "Inclination";

        string _monthFieldPrefix = "I";
        string _horizontalInclination = "H";
        string _horizontalOrientation = "T";

        string _parameterName = EnergyParametersConstantsBE.Is_ParameterName;
        string _searchPatern = "*.txt";

        /// <summary>
        /// Stored as long so they compare directly with the category id returned by IntOrLong.
        /// </summary>
        long _intCategoryWindows = (long)BuiltInCategory.OST_Windows;
        long _intCategoryDoors = (long)BuiltInCategory.OST_Doors;
        #endregion

        /// <summary>
        /// Returns false with no message when the directory or file cannot be found, or when an
        /// exception occurs. It shows the message007 warning and returns false when the file has a
        /// bad format or yields no rows. The lookups read the table set here.
        /// </summary>
        public bool Init(UIApplication uiApp, string libraryLocation)
        {
            try
            {
                _uiApp = uiApp;
                _document = _uiApp.ActiveUIDocument.Document;

                string libraryPath = CalculationStandard.GetNormativeLibraryPath(libraryLocation);
                string directory = CalculationStandard.GetDirectory(_document, libraryPath, true, true, true);
                if (directory == null) return false;

                _libraryLocation = System.IO.Path.Combine(libraryPath, directory);
                _fullFileName = Extentions.Common.Controls.DataReaderData.FileNameInfoData.GetFileNameByCalculationParameterName(_libraryLocation, _searchPatern, NormativeData.PV_A_FileNamePrefix, _parameterName);
                if (_fullFileName == null) return false;

                _dataReaderData = new Extentions.Common.Controls.DataReaderData(_document, _fullFileName);

                if (_dataReaderData.GoodFormat == false)
                {
                    MessageBoxUtilities.ShowText(Ac.Mui.Localization.GetString("message007", new object[] { _parameterName }), MessageBoxIcon.Warning);
                    return false;
                }

                _dataTable = _dataReaderData.ToDataTable(_document);

                if (_dataTable == null || _dataTable.Rows.Count == 0)
                {
                    MessageBoxUtilities.ShowText(Ac.Mui.Localization.GetString("message007", new object[] { _parameterName }), MessageBoxIcon.Warning);
                    return false;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// resultType starts as Undefined. A surface type other than ExteriorWall or Roof, a roof
        /// element, or an element that is neither a wall nor a door or window instance falls
        /// through to 0 with Undefined.
        /// </summary>
        public double GetIs(int month, agaDataBase baseElement, ref double inclination, ref ResultType resultType)
        {
            try
            {
                resultType = ResultType.Undefined;
                Element element = baseElement.OriginatingElement;
                double value = 0;

                var surface = baseElement as agaEnergyAnalysisSurface;
                if (surface != null)
                {
                    if (surface.EnergyElement.Type == gbXMLSurfaceType.ExteriorWall || surface.EnergyElement.Type == gbXMLSurfaceType.Roof)
                    {
                        var wall = element as Wall;
                        if (wall != null)
                        {
                            // Curtain walls and ordinary walls use the same lookup with the wall's
                            // Orientation vector; they differ only in the result type.
                            if (wall.WallType.Kind == WallKind.Curtain)
                            {
                                value = GetIs(month, baseElement.Orientation, wall.Orientation, ref inclination);
                                resultType = ResultType.SOL;
                                return value;
                            }

                            value = GetIs(month, baseElement.Orientation, wall.Orientation, ref inclination);
                            resultType = ResultType.SOP;
                            return value;
                        }

                        if (element is RoofBase)
                        {
                            return value;
                        }
                    }
                }

                var opening = baseElement as agaEnergyAnalysisOpening;
                if (opening != null)
                {
                    // Openings are judged by the gbXML type of their host surface. Only door or
                    // window family instances get a value, and they use FacingOrientation.
                    if (opening.EnergySurface.EnergyElement.Type == gbXMLSurfaceType.ExteriorWall || opening.EnergySurface.EnergyElement.Type == gbXMLSurfaceType.Roof)
                    {
                        var familyInstance = element as FamilyInstance;
                        if (familyInstance != null)
                        {
                            long categoryId = MelreRel.Utilities.Extensions.ElementIdExtensions.IntOrLong(familyInstance.Category.Id);
                            if (categoryId == _intCategoryDoors || categoryId == _intCategoryWindows)
                            {
                                value = GetIs(month, baseElement.Orientation, familyInstance.FacingOrientation, ref inclination);
                                resultType = ResultType.SOL;
                                return value;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return 0;
        }

        /// <summary>
        /// When orientation is the horizontal marker T, returns the horizontal row's value directly
        /// and leaves inclination untouched. Otherwise it works from the tilt of the face.
        /// </summary>
        private double GetIs(int month, string orientation, XYZ facingOrientation, ref double inclination)
        {
            try
            {
                double value = 0;
                string horizontalFilter = "[" + _field_Orientation + "]='" + _horizontalInclination + "'";

                if (orientation == _horizontalOrientation)
                {
                    value = GetValue(month, horizontalFilter);
                    return value;
                }

                string monthField = _monthFieldPrefix + string.Format("{0:00}", month);
                // The angle between the vertical axis and the facing vector, converted from API
                // units to degrees. A face pointing sideways gives 90 and an upward face gives 0,
                // and the result is written back through inclination.
                double angle = MelreRel.Revit.UnitUtilities.UnitsFromApiConversionExtensionMethods.DUT_DEGREES_AND_MINUTES_FromApi(new XYZ(0, 0, 1).AngleTo(facingOrientation));
                inclination = angle;

                // If building the filter failed, view is null and Count throws, which the catch
                // turns into 0.
                DataView view = GetDataView4Orientation(month, orientation);

                // A lone row at inclination 90 holds vertical data only. Faces with an angle under
                // 60 take the horizontal row's value instead, and steeper ones take this row. A
                // lone row at any other inclination falls through to the interpolation below.
                if (view.Count == 1)
                {
                    // These casts require the Inclination and month columns to be stored as
                    // double; any other type throws and yields 0.
                    double rowInclination = (double)view[0][_field_Inclination];
                    if (Math.Abs(90 - rowInclination) < 0.001)
                    {
                        if (Math.Abs(angle) < 60)
                        {
                            value = GetValue(month, horizontalFilter);
                            return value;
                        }

                        return (double)view[0][monthField];
                    }
                }

                if (view.Count > 0)
                {
                    value = (double)view[0][monthField];
                    double previousInclination = (double)view[0][_field_Inclination];
                    double previousValue = (double)view[0][monthField];

                    // Below the first row's inclination, the horizontal value is placed at
                    // inclination 0 and the result is interpolated between it and the first row.
                    if (angle <= previousInclination)
                    {
                        double horizontalValue = GetValue(month, horizontalFilter);
                        value = MelreRel.Utilities.DoubleUtilities.InterpolateLinear(previousInclination, previousValue, 0, horizontalValue, angle);
                        return value;
                    }

                    // Each row whose inclination the angle exceeds becomes the lower point. The
                    // first row at or above the angle closes the interval and returns the
                    // interpolated value. An angle above every row keeps the last row's value, and
                    // an empty view returns 0.
                    for (int i = 1; i < view.Count; i++)
                    {
                        double rowInclination = (double)view[i][_field_Inclination];
                        if (angle > rowInclination)
                        {
                            value = (double)view[i][monthField];
                            previousValue = (double)view[i][monthField];
                            previousInclination = rowInclination;
                        }
                        else
                        {
                            double rowValue = (double)view[i][monthField];
                            value = MelreRel.Utilities.DoubleUtilities.InterpolateLinear(previousInclination, previousValue, rowInclination, rowValue, angle);
                            return value;
                        }
                    }
                }

                return value;
            }
            catch (Exception)
            {
            }

            return 0;
        }

        /// <summary>
        /// Returns the month column of the only row matching the filter. Zero or several matches
        /// give 0, so the table must contain exactly one horizontal row.
        /// </summary>
        private double GetValue(int month, string rowFilter)
        {
            try
            {
                string monthField = _monthFieldPrefix + string.Format("{0:00}", month);
                DataView view = new DataView(_dataTable, rowFilter, "", DataViewRowState.CurrentRows);

                if (view.Count == 1)
                {
                    return (double)view[0][monthField];
                }
            }
            catch (Exception)
            {
            }

            return 0;
        }

        private DataView GetDataView4Orientation(int month, string orientation)
        {
            try
            {
                // Single quotes in the orientation are doubled to keep the DataView filter literal
                // intact, and a null orientation is looked up as an empty string. The view is
                // sorted by ascending Inclination, which the interpolation in GetIs depends on.
                string filter = "[" + _field_Orientation + "]='{orientation}'";
                filter = filter.Replace("{orientation}", (orientation ?? "").Replace("'", "''"));

                return new DataView(_dataTable, filter, _field_Inclination, DataViewRowState.CurrentRows);
            }
            catch (Exception)
            {
            }

            return null;
        }
    }
}
