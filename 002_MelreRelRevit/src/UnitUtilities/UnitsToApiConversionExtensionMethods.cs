using Autodesk.Revit.DB;

namespace MelreRel.Revit.UnitUtilities
{
    /// <summary>
    /// Converts display values (metres, square metres, degrees Celsius, watts, kWh, degrees) into
    /// the host's internal units (feet, square feet, kelvin, internal power and energy, radians).
    /// Plain static methods, so they can also be imported with `using static`; the extension forms
    /// are in UnitsToApiExtensions.
    /// </summary>
    public static class UnitsToApiConversionExtensionMethods
    {
        internal const double FeetInMetre = 1 / 0.3048;
        internal const double SquareFeetInSquareMetre = 1 / 0.09290304;
        internal const double CubicFeetInCubicMetre = 1 / 0.028316846592;
        internal const double KelvinAtZeroCelsius = 273.15;
        /// <summary>Internal units of power (and of energy per joule) in one watt.</summary>
        internal const double InternalPowerInWatt = 1 / 0.09290304;

        public static double DUT_WATTS_ToApi(double value) => value * InternalPowerInWatt;

        public static double DUT_CELSIUS_ToApi(double value) => value + KelvinAtZeroCelsius;

        public static double DUT_SQUARE_METERS_ToApi(double value) => value * SquareFeetInSquareMetre;

        public static double DUT_KILOWATT_HOURS_ToApi(double value) => value * 3.6e6 * InternalPowerInWatt;

        public static double DUT_DEGREES_AND_MINUTES_ToApi(double value) => value * System.Math.PI / 180;

        /// <summary>W/m² is the same in both unit systems.</summary>
        public static double DUT_WATTS_PER_SQUARE_METER_ToApi(double value) => value;

        public static double DUT_METERS_ToApi(double value) => value * FeetInMetre;

        /// <summary>A value shown in the parameter's display unit, converted to internal units.</summary>
        public static double Parameter_DUT_ToApi(double value, Parameter parameter)
        {
            ForgeTypeId spec = parameter?.Definition?.GetDataType();
            if (spec == SpecTypeId.Length) return DUT_METERS_ToApi(value);
            if (spec == SpecTypeId.Area) return DUT_SQUARE_METERS_ToApi(value);
            if (spec == SpecTypeId.Volume) return value * CubicFeetInCubicMetre;
            if (spec == SpecTypeId.HvacTemperature) return DUT_CELSIUS_ToApi(value);
            if (spec == SpecTypeId.HvacPower) return DUT_WATTS_ToApi(value);
            if (spec == SpecTypeId.Energy) return DUT_KILOWATT_HOURS_ToApi(value);
            if (spec == SpecTypeId.AirFlowDensity) return DUT_METERS_ToApi(value / 1000);
            if (spec == SpecTypeId.Angle) return DUT_DEGREES_AND_MINUTES_ToApi(value);
            return value;
        }
    }

    /// <summary>The extension forms of UnitsToApiConversionExtensionMethods.</summary>
    public static class UnitsToApiExtensions
    {
        public static double DUT_WATTS_ToApi(this double value) => UnitsToApiConversionExtensionMethods.DUT_WATTS_ToApi(value);

        public static double DUT_CELSIUS_ToApi(this double value) => UnitsToApiConversionExtensionMethods.DUT_CELSIUS_ToApi(value);

        public static double DUT_SQUARE_METERS_ToApi(this double value) => UnitsToApiConversionExtensionMethods.DUT_SQUARE_METERS_ToApi(value);

        public static double DUT_KILOWATT_HOURS_ToApi(this double value) => UnitsToApiConversionExtensionMethods.DUT_KILOWATT_HOURS_ToApi(value);

        public static double DUT_DEGREES_AND_MINUTES_ToApi(this double value) => UnitsToApiConversionExtensionMethods.DUT_DEGREES_AND_MINUTES_ToApi(value);

        public static double DUT_WATTS_PER_SQUARE_METER_ToApi(this double value) => UnitsToApiConversionExtensionMethods.DUT_WATTS_PER_SQUARE_METER_ToApi(value);

        public static double DUT_METERS_ToApi(this double value) => UnitsToApiConversionExtensionMethods.DUT_METERS_ToApi(value);

        public static double Parameter_DUT_ToApi(this double value, Parameter parameter) => UnitsToApiConversionExtensionMethods.Parameter_DUT_ToApi(value, parameter);
    }
}
