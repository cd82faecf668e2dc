using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace MelreRel.ElementUtils
{
    /// <summary>
    /// Reads and writes element parameters by name or built-in parameter. Every member can be
    /// called as an extension or as a plain static method; none throws for a missing element or
    /// parameter, the readers return their defaults instead.
    /// </summary>
    public static class ParameterUtilsAc
    {
        /// <summary>
        /// The element's parameter with this name (built-in parameters also by their label); null
        /// when the element or the parameter is missing.
        /// </summary>
        public static Parameter GetParameter(this Element e, string name)
        {
            if (e == null || string.IsNullOrEmpty(name)) return null;
            try
            {
                return e.LookupParameter(name);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The string value of the parameter; null when it is missing or not a text parameter.
        /// </summary>
        public static string GetParameterValueString(this Element e, string name)
        {
            try
            {
                return GetParameter(e, name)?.AsString();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The raw internal value of the parameter (no unit conversion); an integer parameter gives
        /// its value. 0 when the element or parameter is missing or has no value.
        /// </summary>
        public static double GetParameterValueAsDoubleNotNullable(this Element e, string name)
        {
            return AsDouble(GetParameter(e, name));
        }

        /// <summary>
        /// The raw internal value of the built-in parameter; 0 when missing or without value.
        /// </summary>
        public static double GetParameterValueAsDoubleNotNullable(this Element e, BuiltInParameter builtInParameter)
        {
            return AsDouble(GetBuiltInParameter(e, builtInParameter));
        }

        /// <summary>
        /// The integer value of the parameter (a double parameter rounded); the default when the
        /// parameter is missing, has no value or is neither integer nor double.
        /// </summary>
        public static int GetParameterValueAsInteger(this Element e, string name, int defaultValue)
        {
            try
            {
                Parameter parameter = GetParameter(e, name);
                if (parameter == null || !parameter.HasValue) return defaultValue;
                switch (parameter.StorageType)
                {
                    case StorageType.Integer: return parameter.AsInteger();
                    case StorageType.Double: return (int)Math.Round(parameter.AsDouble());
                    default: return defaultValue;
                }
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// A Yes/No parameter (integer storage) read as value != 0; false when missing.
        /// </summary>
        public static bool GetParameterValueAsBooleanNotNullable(this Element e, string name)
        {
            try
            {
                Parameter parameter = GetParameter(e, name);
                return parameter != null && parameter.HasValue && parameter.StorageType == StorageType.Integer && parameter.AsInteger() != 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The value of the instance parameter, else of the same parameter on the element's type,
        /// as a boxed double; 0.0 when neither has a value.
        /// </summary>
        public static object GetParameterValueInstaceOrType(this Element e, string name)
        {
            Parameter parameter = GetParameter(e, name);
            if (parameter == null || !parameter.HasValue)
                parameter = GetParameter(e.GetObjectTypeAsElement(), name);
            return AsDouble(parameter);
        }

        /// <summary>
        /// Sets a number: a double parameter takes it as is, an integer parameter rounded. False
        /// when the parameter is missing, read-only, of another storage type or cannot be set.
        /// </summary>
        public static bool SetParameterValue(this Element e, string name, double value)
        {
            return SetDouble(GetParameter(e, name), value);
        }

        /// <summary>
        /// Sets a number on the built-in parameter, as the string overload does.
        /// </summary>
        public static bool SetParameterValue(this Element e, BuiltInParameter builtInParameter, double value)
        {
            return SetDouble(GetBuiltInParameter(e, builtInParameter), value);
        }

        /// <summary>
        /// Sets an integer: an integer parameter takes it as is, a double parameter as a double.
        /// </summary>
        public static bool SetParameterValue(this Element e, string name, int value)
        {
            return SetDouble(GetParameter(e, name), value);
        }

        /// <summary>
        /// Sets a Yes/No parameter (integer storage) to 1 or 0.
        /// </summary>
        public static bool SetParameterValue(this Element e, string name, bool value)
        {
            Parameter parameter = GetParameter(e, name);
            if (parameter == null || parameter.StorageType != StorageType.Integer) return false;
            try
            {
                return parameter.Set(value ? 1 : 0);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Sets a text parameter.
        /// </summary>
        public static bool SetParameterValue(this Element e, string name, string value)
        {
            Parameter parameter = GetParameter(e, name);
            if (parameter == null || parameter.StorageType != StorageType.String) return false;
            try
            {
                return parameter.Set(value);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Sets each named value the element has a parameter for (decimal and double as numbers,
        /// int, bool, string); names the element lacks are skipped.
        /// </summary>
        public static void SetParameterValues(this Element e, Dictionary<string, object> values)
        {
            if (e == null || values == null) return;
            foreach (KeyValuePair<string, object> pair in values)
            {
                if (GetParameter(e, pair.Key) == null) continue;
                switch (pair.Value)
                {
                    case int i: SetParameterValue(e, pair.Key, i); break;
                    case bool b: SetParameterValue(e, pair.Key, b); break;
                    case string s: SetParameterValue(e, pair.Key, s); break;
                    case decimal m: SetParameterValue(e, pair.Key, (double)m); break;
                    case double d: SetParameterValue(e, pair.Key, d); break;
                    case IConvertible c: SetParameterValue(e, pair.Key, Convert.ToDouble(c, System.Globalization.CultureInfo.InvariantCulture)); break;
                }
            }
        }

        private static Parameter GetBuiltInParameter(Element e, BuiltInParameter builtInParameter)
        {
            if (e == null) return null;
            try
            {
                return e.get_Parameter(builtInParameter);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static double AsDouble(Parameter parameter)
        {
            try
            {
                if (parameter == null || !parameter.HasValue) return 0;
                switch (parameter.StorageType)
                {
                    case StorageType.Double: return parameter.AsDouble();
                    case StorageType.Integer: return parameter.AsInteger();
                    default: return 0;
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }

        private static bool SetDouble(Parameter parameter, double value)
        {
            if (parameter == null) return false;
            try
            {
                switch (parameter.StorageType)
                {
                    case StorageType.Double: return parameter.Set(value);
                    case StorageType.Integer: return parameter.Set((int)Math.Round(value));
                    default: return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
