using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using MelreRel.ElementExtentions;

namespace MelreRel.Revit.Extentions.Common.FormulaCalculator
{
    /// <summary>
    /// A formula that computes one parameter of an element from named operands, e.g.
    /// "Htr * (θi - θe)". The formulas file beside the add-in assembly holds a serialized
    /// List&lt;FormulaData&gt;; an element may carry its own copy of a formula's operands
    /// (Serialize), which then replaces the file's values for that element.
    /// </summary>
    public class FormulaData
    {
        private static readonly Guid SchemaGuid = new Guid("5C0B7E3A-58D4-4C3E-9A1F-2F6E3C1B7D42");
        private const string SchemaFieldName = "FormulaData";

        /// <summary>The parameter the formula computes.</summary>
        public string ParameterName;

        /// <summary>An arithmetic expression over the operand names.</summary>
        public string Formula;

        public NormativeData NormativeData { get; set; }

        /// <summary>
        /// The formulas of the file (a name relative to the assembly's folder) that compute the
        /// parameter; empty when the file is missing. The document is not needed to read them.
        /// </summary>
        public static List<FormulaData> GetFormulaData(Assembly assembly, Document doc, string formulasFile, string parameterName)
        {
            string path = Path.Combine(Path.GetDirectoryName(assembly.Location), formulasFile);
            if (!File.Exists(path)) return new List<FormulaData>();

            using (var stream = File.OpenRead(path))
            {
                var all = (List<FormulaData>)new XmlSerializer(typeof(List<FormulaData>)).Deserialize(stream);
                return all.Where(f => f.ParameterName == parameterName).ToList();
            }
        }

        /// <summary>
        /// Computes the parameter for every element and writes it where the element has a writable
        /// number parameter of that name. Nothing happens unless exactly one formula computes it.
        /// Runs inside the caller's transaction.
        /// </summary>
        public static void Calculate(Assembly assembly, Document doc, string formulasFile, string parameterName, List<ElementInfoCS> elements)
        {
            List<FormulaData> formulas = GetFormulaData(assembly, doc, formulasFile, parameterName);
            if (formulas.Count != 1) return;

            foreach (ElementInfoCS info in elements)
            {
                Element element = info.Element;
                Parameter target = element.LookupParameter(parameterName);
                if (target == null || target.IsReadOnly || target.StorageType != StorageType.Double) continue;

                FormulaData formula = Deserialize(element, parameterName) ?? formulas[0];
                target.Set(formula.Evaluate(element));
            }
        }

        /// <summary>
        /// The formula's value for the element: each operand name is replaced by its value and the
        /// expression is evaluated by DataTable.Compute.
        /// </summary>
        private double Evaluate(Element element)
        {
            var values = new Dictionary<string, double>();
            foreach (NormativeDataItem item in NormativeData?.NormativeDataItems ?? new List<NormativeDataItem>())
            {
                double value = item.Value;
                Parameter p = item.Source == NormativeDataItemSource.Constant ? null : element?.LookupParameter(item.Name);
                if (p != null && p.StorageType == StorageType.Double) value = p.AsDouble();
                if (p != null && p.StorageType == StorageType.Integer) value = p.AsInteger();
                values[item.Name] = value;
            }

            string expression = Regex.Replace(Formula, @"[\p{L}_][\p{L}\p{N}_]*", m =>
                values.ContainsKey(m.Value) ? "(" + values[m.Value].ToString("R", CultureInfo.InvariantCulture) + ")" : m.Value);
            using (var table = new DataTable { Locale = CultureInfo.InvariantCulture })
            {
                return Convert.ToDouble(table.Compute(expression, ""), CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// A copy of the formula; its operands are copied too when withItems is set, otherwise
        /// the copy has none (null).
        /// </summary>
        public FormulaData Clone(bool withItems)
        {
            var clone = new FormulaData { ParameterName = ParameterName, Formula = Formula };
            if (withItems && NormativeData != null)
            {
                clone.NormativeData = new NormativeData();
                clone.NormativeData.NormativeDataItems = NormativeData.NormativeDataItems.Select(i => i.Clone()).ToList();
            }
            return clone;
        }

        /// <summary>
        /// Stores this formula with its operands on the element (extensible storage), replacing a
        /// formula of the same parameter stored before. Needs an open transaction.
        /// </summary>
        public void Serialize(Element element)
        {
            List<FormulaData> stored = Read(element);
            stored.RemoveAll(f => f.ParameterName == ParameterName);
            stored.Add(this);

            var writer = new StringWriter();
            new XmlSerializer(typeof(List<FormulaData>)).Serialize(writer, stored);
            Schema schema = GetSchema();
            var entity = new Entity(schema);
            entity.Set<string>(SchemaFieldName, writer.ToString());
            element.SetEntity(entity);
        }

        /// <summary>
        /// The formula of the parameter stored on the element; null when there is none.
        /// </summary>
        public static FormulaData Deserialize(Element element, string parameterName)
        {
            return Read(element).FirstOrDefault(f => f.ParameterName == parameterName);
        }

        private static List<FormulaData> Read(Element element)
        {
            Entity entity = element.GetEntity(GetSchema());
            string text = entity.IsValid() ? entity.Get<string>(SchemaFieldName) : null;
            if (string.IsNullOrEmpty(text)) return new List<FormulaData>();
            return (List<FormulaData>)new XmlSerializer(typeof(List<FormulaData>)).Deserialize(new StringReader(text));
        }

        private static Schema GetSchema()
        {
            Schema schema = Schema.Lookup(SchemaGuid);
            if (schema != null) return schema;

            var builder = new SchemaBuilder(SchemaGuid);
            builder.SetSchemaName("MelreRelFormulaData");
            builder.SetReadAccessLevel(AccessLevel.Public);
            builder.SetWriteAccessLevel(AccessLevel.Public);
            builder.AddSimpleField(SchemaFieldName, typeof(string));
            return builder.Finish();
        }
    }
}
