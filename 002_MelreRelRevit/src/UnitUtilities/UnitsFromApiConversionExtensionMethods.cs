using System;
using Autodesk.Revit.DB;
using static MelreRel.Revit.UnitUtilities.UnitsToApiConversionExtensionMethods;

namespace MelreRel.Revit.UnitUtilities
{
    /// <summary>
    /// Converts internal units into display values: metres, square and cubic metres, degrees
    /// Celsius, m³/h, l/(s·m²), kWh, degrees. Plain static methods, so they can also be imported with
    /// `using static`; the extension forms are in UnitsFromApiExtensions.
    /// </summary>
    public static class UnitsFromApiConversionExtensionMethods
    {
        public static double DUT_SQUARE_METERS_FromApi(double value) => value / SquareFeetInSquareMetre;

        public static double DUT_METERS_FromApi(double value) => value / FeetInMetre;

        public static double DUT_CUBIC_METERS_FromApi(double value) => value / CubicFeetInCubicMetre;

        public static double DUT_CELSIUS_FromApi(double value) => value - KelvinAtZeroCelsius;

        /// <summary>W/m² is the same in both unit systems.</summary>
        public static double DUT_WATTS_PER_SQUARE_METER_FromApi(double value) => value;

        /// <summary>ft³/s to m³/h.</summary>
        public static double DUT_CUBIC_METERS_PER_HOUR_FromApi(double value) => DUT_CUBIC_METERS_FromApi(value) * 3600;

        /// <summary>ft³/(s·ft²), that is ft/s, to l/(s·m²).</summary>
        public static double DUT_LITERS_PER_SECOND_SQUARE_METER_FromApi(double value) => DUT_METERS_FromApi(value) * 1000;

        public static double DUT_DEGREES_AND_MINUTES_FromApi(double value) => value * 180 / System.Math.PI;

        /// <summary>An internal value converted to the parameter's display unit.</summary>
        public static double To_Parameter_Dut(double value, Parameter parameter)
        {
            ForgeTypeId spec = parameter?.Definition?.GetDataType();
            if (spec == SpecTypeId.Length) return DUT_METERS_FromApi(value);
            if (spec == SpecTypeId.Area) return DUT_SQUARE_METERS_FromApi(value);
            if (spec == SpecTypeId.Volume) return DUT_CUBIC_METERS_FromApi(value);
            if (spec == SpecTypeId.HvacTemperature) return DUT_CELSIUS_FromApi(value);
            if (spec == SpecTypeId.HvacPower) return value / InternalPowerInWatt;
            if (spec == SpecTypeId.Energy) return value / DUT_KILOWATT_HOURS_ToApi(1);
            if (spec == SpecTypeId.AirFlowDensity) return DUT_LITERS_PER_SECOND_SQUARE_METER_FromApi(value);
            if (spec == SpecTypeId.Angle) return DUT_DEGREES_AND_MINUTES_FromApi(value);
            return value;
        }

        /// <summary>A length in the document's display unit (metres, or feet for imperial documents), rounded.</summary>
        public static double Document_Length_DUT_FromApi(double value, Document doc, int decimals)
        {
            double shown = doc.DisplayUnitSystem == DisplayUnit.METRIC ? DUT_METERS_FromApi(value) : value;
            return Math.Round(shown, decimals);
        }

        /// <summary>An area in the document's display unit (square metres, or square feet for imperial documents), rounded.</summary>
        public static double Document_Area_DUT_FromApi(double value, Document doc, int decimals)
        {
            double shown = doc.DisplayUnitSystem == DisplayUnit.METRIC ? DUT_SQUARE_METERS_FromApi(value) : value;
            return Math.Round(shown, decimals);
        }
    }

    /// <summary>The extension forms of UnitsFromApiConversionExtensionMethods.</summary>
    public static class UnitsFromApiExtensions
    {
        public static double DUT_SQUARE_METERS_FromApi(this double value) => UnitsFromApiConversionExtensionMethods.DUT_SQUARE_METERS_FromApi(value);

        public static double DUT_METERS_FromApi(this double value) => UnitsFromApiConversionExtensionMethods.DUT_METERS_FromApi(value);

        public static double DUT_CUBIC_METERS_FromApi(this double value) => UnitsFromApiConversionExtensionMethods.DUT_CUBIC_METERS_FromApi(value);

        public static double DUT_CELSIUS_FromApi(this double value) => UnitsFromApiConversionExtensionMethods.DUT_CELSIUS_FromApi(value);

        public static double DUT_WATTS_PER_SQUARE_METER_FromApi(this double value) => UnitsFromApiConversionExtensionMethods.DUT_WATTS_PER_SQUARE_METER_FromApi(value);

        public static double DUT_CUBIC_METERS_PER_HOUR_FromApi(this double value) => UnitsFromApiConversionExtensionMethods.DUT_CUBIC_METERS_PER_HOUR_FromApi(value);

        public static double DUT_LITERS_PER_SECOND_SQUARE_METER_FromApi(this double value) => UnitsFromApiConversionExtensionMethods.DUT_LITERS_PER_SECOND_SQUARE_METER_FromApi(value);

        public static double DUT_DEGREES_AND_MINUTES_FromApi(this double value) => UnitsFromApiConversionExtensionMethods.DUT_DEGREES_AND_MINUTES_FromApi(value);

        public static double To_Parameter_Dut(this double value, Parameter parameter) => UnitsFromApiConversionExtensionMethods.To_Parameter_Dut(value, parameter);
    }
}
