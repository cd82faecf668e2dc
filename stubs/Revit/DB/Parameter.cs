// Stand-in for the Revit API (Autodesk.Revit.DB), the host program: parameters, their definitions
// and data types, parameter bindings and shared-parameter files. Values are stored in internal
// units (feet, square feet, cubic feet, kelvin, internal power and energy).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum StorageType { None, Integer, Double, String, ElementId }

    public enum BuiltInParameter : long
    {
        INVALID = -1,
        ROOM_AREA = -1006902,
        ROOM_HEIGHT = -1006911,
        ROOM_VOLUME = -1006903,
        ROOM_NAME = -1006901,
        ROOM_NUMBER = -1006900,
        ROOM_DEPARTMENT = -1006904,
        ROOM_LEVEL_ID = -1006905,
        ROOM_OUTDOOR_AIRFLOW_PARAM = -1006950,
        ROOM_AREA_PER_PERSON_PARAM = -1006951,
        ROOM_DESIGN_HEATING_LOAD_PARAM = -1006952,
        ROOM_DESIGN_COOLING_LOAD_PARAM = -1006953,
        ROOM_DESIGN_HEATING_LOAD = -1006954,
        ROOM_DESIGN_COOLING_LOAD = -1006955,
        FLOOR_HEIGHTABOVELEVEL_PARAM = -1001504,
        ALL_MODEL_MARK = -1001203,
        ELEM_TYPE_PARAM = -1002052,
        WALL_ATTR_WIDTH_PARAM = -1001000,
    }

    /// <summary>Identifier of a data type, unit or parameter group.</summary>
    public class ForgeTypeId : IEquatable<ForgeTypeId>
    {
        public ForgeTypeId() : this("") { }
        public ForgeTypeId(string typeId) { TypeId = typeId ?? ""; }

        public string TypeId { get; }
        public bool Empty() => TypeId.Length == 0;

        public bool Equals(ForgeTypeId other) => !(other is null) && other.TypeId == TypeId;
        public override bool Equals(object obj) => Equals(obj as ForgeTypeId);
        public override int GetHashCode() => TypeId.GetHashCode();
        public override string ToString() => TypeId;

        public static bool operator ==(ForgeTypeId a, ForgeTypeId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ForgeTypeId a, ForgeTypeId b) => !(a == b);
    }

    public static class SpecTypeId
    {
        public static ForgeTypeId Number { get; } = new ForgeTypeId("spec:number");
        public static ForgeTypeId Length { get; } = new ForgeTypeId("spec:length");
        public static ForgeTypeId Area { get; } = new ForgeTypeId("spec:area");
        public static ForgeTypeId Volume { get; } = new ForgeTypeId("spec:volume");
        public static ForgeTypeId Angle { get; } = new ForgeTypeId("spec:angle");
        public static ForgeTypeId HvacTemperature { get; } = new ForgeTypeId("spec:hvac.temperature");
        public static ForgeTypeId HvacPower { get; } = new ForgeTypeId("spec:hvac.power");
        public static ForgeTypeId AirFlow { get; } = new ForgeTypeId("spec:hvac.airflow");
        public static ForgeTypeId AirFlowDensity { get; } = new ForgeTypeId("spec:hvac.airflowdensity");
        public static ForgeTypeId Energy { get; } = new ForgeTypeId("spec:energy");
        public static ForgeTypeId HeatTransferCoefficient { get; } = new ForgeTypeId("spec:hvac.heattransfercoefficient");

        public static class String
        {
            public static ForgeTypeId Text { get; } = new ForgeTypeId("spec:string.text");
        }

        public static class Int
        {
            public static ForgeTypeId Integer { get; } = new ForgeTypeId("spec:int.integer");
        }

        public static class Boolean
        {
            public static ForgeTypeId YesNo { get; } = new ForgeTypeId("spec:bool.yesno");
        }

        internal static StorageType StorageOf(ForgeTypeId spec)
        {
            if (spec == String.Text) return StorageType.String;
            if (spec == Int.Integer || spec == Boolean.YesNo) return StorageType.Integer;
            return StorageType.Double;
        }
    }

    public static class GroupTypeId
    {
        public static ForgeTypeId EnergyAnalysis { get; } = new ForgeTypeId("group:energyanalysis");
        public static ForgeTypeId IdentityData { get; } = new ForgeTypeId("group:identitydata");
        public static ForgeTypeId AnalysisResults { get; } = new ForgeTypeId("group:analysisresults");
        public static ForgeTypeId Data { get; } = new ForgeTypeId("group:data");
    }

    public static class LabelUtils
    {
        private static readonly Dictionary<BuiltInParameter, string> ParameterLabels = new Dictionary<BuiltInParameter, string>
        {
            { BuiltInParameter.ROOM_AREA, "Area" },
            { BuiltInParameter.ROOM_HEIGHT, "Unbounded Height" },
            { BuiltInParameter.ROOM_VOLUME, "Volume" },
            { BuiltInParameter.ROOM_NAME, "Name" },
            { BuiltInParameter.ROOM_NUMBER, "Number" },
            { BuiltInParameter.ROOM_DEPARTMENT, "Department" },
            { BuiltInParameter.ROOM_LEVEL_ID, "Level" },
            { BuiltInParameter.ROOM_OUTDOOR_AIRFLOW_PARAM, "Outdoor Airflow" },
            { BuiltInParameter.ROOM_AREA_PER_PERSON_PARAM, "Area per Person" },
            { BuiltInParameter.ROOM_DESIGN_HEATING_LOAD_PARAM, "Design Heating Load" },
            { BuiltInParameter.ROOM_DESIGN_COOLING_LOAD_PARAM, "Design Cooling Load" },
            { BuiltInParameter.ROOM_DESIGN_HEATING_LOAD, "Design Heating Load" },
            { BuiltInParameter.ROOM_DESIGN_COOLING_LOAD, "Design Cooling Load" },
            { BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM, "Height Offset From Level" },
            { BuiltInParameter.ALL_MODEL_MARK, "Mark" },
            { BuiltInParameter.ELEM_TYPE_PARAM, "Type" },
            { BuiltInParameter.WALL_ATTR_WIDTH_PARAM, "Width" },
        };

        private static readonly Dictionary<BuiltInCategory, string> CategoryLabels = new Dictionary<BuiltInCategory, string>
        {
            { BuiltInCategory.OST_Walls, "Walls" },
            { BuiltInCategory.OST_Windows, "Windows" },
            { BuiltInCategory.OST_Doors, "Doors" },
            { BuiltInCategory.OST_Floors, "Floors" },
            { BuiltInCategory.OST_Roofs, "Roofs" },
            { BuiltInCategory.OST_Ceilings, "Ceilings" },
            { BuiltInCategory.OST_Columns, "Columns" },
            { BuiltInCategory.OST_GenericModel, "Generic Models" },
            { BuiltInCategory.OST_Rooms, "Rooms" },
            { BuiltInCategory.OST_CurtainWallPanels, "Curtain Panels" },
            { BuiltInCategory.OST_Levels, "Levels" },
            { BuiltInCategory.OST_StructuralFoundation, "Structural Foundations" },
            { BuiltInCategory.OST_RvtLinks, "RVT Links" },
            { BuiltInCategory.OST_ProjectInformation, "Project Information" },
            { BuiltInCategory.OST_MEPSpaces, "Spaces" },
            { BuiltInCategory.OST_Phases, "Phases" },
        };

        public static string GetLabelFor(BuiltInParameter parameter) =>
            ParameterLabels.TryGetValue(parameter, out string label) ? label : parameter.ToString();

        public static string GetLabelFor(BuiltInCategory category) =>
            CategoryLabels.TryGetValue(category, out string label) ? label : category.ToString();

        internal static ForgeTypeId SpecOf(BuiltInParameter parameter)
        {
            switch (parameter)
            {
                case BuiltInParameter.ROOM_AREA:
                case BuiltInParameter.ROOM_AREA_PER_PERSON_PARAM: return SpecTypeId.Area;
                case BuiltInParameter.ROOM_HEIGHT:
                case BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM:
                case BuiltInParameter.WALL_ATTR_WIDTH_PARAM: return SpecTypeId.Length;
                case BuiltInParameter.ROOM_VOLUME: return SpecTypeId.Volume;
                case BuiltInParameter.ROOM_OUTDOOR_AIRFLOW_PARAM: return SpecTypeId.AirFlow;
                case BuiltInParameter.ROOM_DESIGN_HEATING_LOAD_PARAM:
                case BuiltInParameter.ROOM_DESIGN_COOLING_LOAD_PARAM:
                case BuiltInParameter.ROOM_DESIGN_HEATING_LOAD:
                case BuiltInParameter.ROOM_DESIGN_COOLING_LOAD: return SpecTypeId.HvacPower;
                default: return SpecTypeId.String.Text;
            }
        }
    }

    public abstract class Definition
    {
        protected Definition(string name, ForgeTypeId spec)
        {
            Name = name;
            Spec = spec ?? SpecTypeId.Number;
        }

        public string Name { get; }
        internal ForgeTypeId Spec { get; }
        public ForgeTypeId GetDataType() => Spec;
        public ForgeTypeId GetGroupTypeId() => GroupTypeId.Data;
    }

    public class InternalDefinition : Definition
    {
        internal InternalDefinition(string name, ForgeTypeId spec) : base(name, spec) { BuiltInParameter = BuiltInParameter.INVALID; }

        internal InternalDefinition(BuiltInParameter parameter) : base(LabelUtils.GetLabelFor(parameter), LabelUtils.SpecOf(parameter))
        {
            BuiltInParameter = parameter;
        }

        public BuiltInParameter BuiltInParameter { get; }
    }

    /// <summary>A definition read from a shared-parameter file.</summary>
    public class ExternalDefinition : Definition
    {
        internal ExternalDefinition(string name, ForgeTypeId spec, Guid guid, DefinitionGroup group, string description, bool visible)
            : base(name, spec)
        {
            GUID = guid;
            OwnerGroup = group;
            Description = description ?? "";
            Visible = visible;
        }

        public Guid GUID { get; }
        public DefinitionGroup OwnerGroup { get; }
        public string Description { get; }
        public bool Visible { get; }
    }

    public class Parameter
    {
        private object _value;

        internal Parameter(Element element, Definition definition)
        {
            Element = element;
            Definition = definition;
            StorageType = SpecTypeId.StorageOf(definition.GetDataType());
        }

        public Element Element { get; }
        public Definition Definition { get; }
        public StorageType StorageType { get; }
        public bool HasValue => _value != null;
        public bool IsReadOnly { get; set; }
        public bool IsShared => Definition is ExternalDefinition;
        public Guid GUID => (Definition as ExternalDefinition)?.GUID ?? Guid.Empty;
        public ElementId Id => new ElementId(Definition is InternalDefinition d && d.BuiltInParameter != BuiltInParameter.INVALID ? (long)d.BuiltInParameter : Math.Abs((long)Definition.Name.GetHashCode()));

        public double AsDouble() => StorageType == StorageType.Double && _value != null ? (double)_value : 0.0;

        public int AsInteger() => StorageType == StorageType.Integer && _value != null ? (int)_value : 0;

        public string AsString() => StorageType == StorageType.String ? (string)_value : null;

        public ElementId AsElementId() => _value as ElementId ?? ElementId.InvalidElementId;

        /// <summary>The value as the host shows it: numbers of a metric document in metric display units.</summary>
        public string AsValueString()
        {
            if (_value == null) return null;
            if (!(_value is double d)) return _value.ToString();
            if (Element.Document?.DisplayUnitSystem == DisplayUnit.METRIC)
            {
                ForgeTypeId spec = Definition.GetDataType();
                if (spec == SpecTypeId.Length) d *= 0.3048;
                else if (spec == SpecTypeId.Area || spec == SpecTypeId.HvacPower) d *= 0.09290304;
                else if (spec == SpecTypeId.Volume) d *= 0.028316846592;
                else if (spec == SpecTypeId.HvacTemperature) d -= 273.15;
                else if (spec == SpecTypeId.Energy) d *= 0.09290304 / 3.6e6;
                else if (spec == SpecTypeId.AirFlowDensity) d *= 304.8;
            }
            return Math.Round(d, 3).ToString(System.Globalization.CultureInfo.CurrentCulture);
        }

        public bool Set(double value) => StorageType == StorageType.Double && Write(value);

        public bool Set(int value) => StorageType == StorageType.Integer && Write(value);

        public bool Set(string value) => StorageType == StorageType.String && Write(value);

        public bool Set(ElementId value) => StorageType == StorageType.ElementId && Write(value);

        private bool Write(object value)
        {
            if (IsReadOnly) return false;
            Document document = Element.Document;
            if (document != null)
            {
                document.RequireTransaction();
                object old = _value;
                document.Journal(() => _value = old);
            }
            _value = value;
            return true;
        }

        /// <summary>Sets the value while the model is built, outside any transaction.</summary>
        internal void Assign(object value)
        {
            switch (StorageType)
            {
                case StorageType.Double: _value = Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture); break;
                case StorageType.Integer: _value = value is bool b ? (b ? 1 : 0) : Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture); break;
                case StorageType.String: _value = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture); break;
                default: _value = value; break;
            }
        }
    }

    public class ParameterSet : List<Parameter>
    {
        public int Size => Count;
        public bool IsEmpty => Count == 0;
    }

    public abstract class Binding { }

    public abstract class ElementBinding : Binding
    {
        protected ElementBinding(CategorySet categories) { Categories = categories ?? new CategorySet(); }

        public CategorySet Categories { get; set; }
    }

    public class InstanceBinding : ElementBinding
    {
        public InstanceBinding() : base(null) { }
        public InstanceBinding(CategorySet categories) : base(categories) { }
    }

    public class TypeBinding : ElementBinding
    {
        public TypeBinding() : base(null) { }
        public TypeBinding(CategorySet categories) : base(categories) { }
    }

    /// <summary>The project and shared parameters of a document with the categories they are bound to.</summary>
    public class BindingMap : IEnumerable<Binding>
    {
        private readonly Document _document;
        private readonly List<KeyValuePair<Definition, Binding>> _items = new List<KeyValuePair<Definition, Binding>>();

        internal BindingMap(Document document) { _document = document; }

        public int Size => _items.Count;
        public bool IsEmpty => _items.Count == 0;

        public bool Contains(Definition definition) => IndexOf(definition) >= 0;

        public Binding get_Item(Definition definition)
        {
            int index = IndexOf(definition);
            return index < 0 ? null : _items[index].Value;
        }

        public bool Insert(Definition definition, Binding binding) => Insert(definition, binding, GroupTypeId.Data);

        /// <summary>Adds a binding; false when a parameter of that name is already bound.</summary>
        public bool Insert(Definition definition, Binding binding, ForgeTypeId groupTypeId)
        {
            _document.RequireTransaction();
            if (Contains(definition)) return false;
            var item = new KeyValuePair<Definition, Binding>(definition, binding);
            _items.Add(item);
            _document.Journal(() => _items.Remove(item));
            return true;
        }

        public bool ReInsert(Definition definition, Binding binding) => ReInsert(definition, binding, GroupTypeId.Data);

        public bool ReInsert(Definition definition, Binding binding, ForgeTypeId groupTypeId)
        {
            _document.RequireTransaction();
            int index = IndexOf(definition);
            if (index < 0) return Insert(definition, binding, groupTypeId);
            var old = _items[index];
            _items[index] = new KeyValuePair<Definition, Binding>(old.Key, binding);
            _document.Journal(() => _items[_items.FindIndex(i => i.Key == old.Key)] = old);
            return true;
        }

        public bool Remove(Definition definition)
        {
            _document.RequireTransaction();
            int index = IndexOf(definition);
            if (index < 0) return false;
            var old = _items[index];
            _items.RemoveAt(index);
            _document.Journal(() => _items.Insert(Math.Min(index, _items.Count), old));
            return true;
        }

        public DefinitionBindingMapIterator ForwardIterator() => new DefinitionBindingMapIterator(_items.ToList());

        public IEnumerator<Binding> GetEnumerator() => _items.Select(i => i.Value).GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        private int IndexOf(Definition definition) => definition == null ? -1 : _items.FindIndex(i => i.Key.Name == definition.Name);

        /// <summary>Definitions bound to the element's category: instance bindings on instances, type bindings on types.</summary>
        internal IEnumerable<Definition> DefinitionsFor(Element element)
        {
            bool isType = element is ElementType;
            return _items
                .Where(i => (isType ? i.Value is TypeBinding : i.Value is InstanceBinding)
                            && ((ElementBinding)i.Value).Categories.Contains(element.Category))
                .Select(i => i.Key)
                .ToList();
        }
    }

    public class DefinitionBindingMapIterator
    {
        private readonly List<KeyValuePair<Definition, Binding>> _items;
        private int _index = -1;

        internal DefinitionBindingMapIterator(List<KeyValuePair<Definition, Binding>> items) { _items = items; }

        public bool MoveNext() => ++_index < _items.Count;
        public void Reset() => _index = -1;
        public Definition Key => _items[_index].Key;
        public object Current => _items[_index].Value;
    }

    public class ExternalDefinitionCreationOptions
    {
        public ExternalDefinitionCreationOptions(string name, ForgeTypeId spec)
        {
            Name = name;
            Spec = spec;
        }

        public string Name { get; set; }
        public ForgeTypeId Spec { get; set; }
        public Guid? GUID { get; set; }
        public string Description { get; set; } = "";
        public bool Visible { get; set; } = true;
        public bool UserModifiable { get; set; } = true;
    }

    /// <summary>
    /// A shared-parameter file: groups of definitions, each with a GUID, a name and a data type.
    /// Read from and written to the host's tab-separated text format.
    /// </summary>
    public class DefinitionFile
    {
        internal DefinitionFile(string fileName)
        {
            Filename = fileName;
            Groups = new DefinitionGroups(this);
        }

        public string Filename { get; }
        public DefinitionGroups Groups { get; }

        internal static DefinitionFile Open(string fileName)
        {
            DefinitionFile file = new DefinitionFile(fileName);
            var groupsById = new Dictionary<string, DefinitionGroup>();
            foreach (string line in File.ReadAllLines(fileName))
            {
                string[] cells = line.Split('\t');
                if (cells[0] == "GROUP" && cells.Length >= 3)
                {
                    groupsById[cells[1]] = file.Groups.Add(cells[2]);
                }
                else if (cells[0] == "PARAM" && cells.Length >= 6 && groupsById.TryGetValue(cells[5], out DefinitionGroup group))
                {
                    group.Definitions.Add(new ExternalDefinition(cells[2], SpecFromText(cells[3]), new Guid(cells[1]), group,
                        cells.Length > 7 ? cells[7] : "", cells.Length <= 6 || cells[6] != "0"));
                }
            }
            return file;
        }

        internal void Save()
        {
            var lines = new List<string>
            {
                "# This is a shared parameter file.",
                "# Do not edit manually.",
                "*META\tVERSION\tMINVERSION",
                "META\t2\t1",
                "*GROUP\tID\tNAME",
            };
            List<DefinitionGroup> groups = Groups.ToList();
            for (int i = 0; i < groups.Count; i++) lines.Add($"GROUP\t{i + 1}\t{groups[i].Name}");
            lines.Add("*PARAM\tGUID\tNAME\tDATATYPE\tDATACATEGORY\tGROUP\tVISIBLE\tDESCRIPTION\tUSERMODIFIABLE");
            for (int i = 0; i < groups.Count; i++)
            {
                foreach (ExternalDefinition d in groups[i].Definitions)
                    lines.Add($"PARAM\t{d.GUID}\t{d.Name}\t{SpecToText(d.GetDataType())}\t\t{i + 1}\t{(d.Visible ? 1 : 0)}\t{d.Description}\t1");
            }
            File.WriteAllLines(Filename, lines);
        }

        private static readonly Dictionary<string, ForgeTypeId> Specs = new Dictionary<string, ForgeTypeId>
        {
            { "NUMBER", SpecTypeId.Number },
            { "LENGTH", SpecTypeId.Length },
            { "AREA", SpecTypeId.Area },
            { "VOLUME", SpecTypeId.Volume },
            { "ANGLE", SpecTypeId.Angle },
            { "TEXT", SpecTypeId.String.Text },
            { "INTEGER", SpecTypeId.Int.Integer },
            { "YESNO", SpecTypeId.Boolean.YesNo },
            { "HVAC_TEMPERATURE", SpecTypeId.HvacTemperature },
            { "HVAC_POWER", SpecTypeId.HvacPower },
            { "HVAC_AIR_FLOW", SpecTypeId.AirFlow },
            { "HVAC_AIR_FLOW_DENSITY", SpecTypeId.AirFlowDensity },
            { "ENERGY", SpecTypeId.Energy },
            { "HVAC_COEFFICIENT_OF_HEAT_TRANSFER", SpecTypeId.HeatTransferCoefficient },
        };

        private static ForgeTypeId SpecFromText(string text) =>
            Specs.TryGetValue(text.Trim(), out ForgeTypeId spec) ? spec : new ForgeTypeId(text.Trim());

        private static string SpecToText(ForgeTypeId spec) =>
            Specs.FirstOrDefault(p => p.Value == spec).Key ?? spec.TypeId;
    }

    public class DefinitionGroups : IEnumerable<DefinitionGroup>
    {
        private readonly DefinitionFile _file;
        private readonly List<DefinitionGroup> _groups = new List<DefinitionGroup>();

        internal DefinitionGroups(DefinitionFile file) { _file = file; }

        public int Size => _groups.Count;

        public DefinitionGroup get_Item(string name) => _groups.FirstOrDefault(g => g.Name == name);

        public DefinitionGroup Create(string name)
        {
            DefinitionGroup group = get_Item(name) ?? Add(name);
            _file.Save();
            return group;
        }

        internal DefinitionGroup Add(string name)
        {
            DefinitionGroup group = new DefinitionGroup(_file, name);
            _groups.Add(group);
            return group;
        }

        public IEnumerator<DefinitionGroup> GetEnumerator() => _groups.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class DefinitionGroup
    {
        internal DefinitionGroup(DefinitionFile file, string name)
        {
            Name = name;
            Definitions = new Definitions(file, this);
        }

        public string Name { get; }
        public Definitions Definitions { get; }
    }

    public class Definitions : IEnumerable<Definition>
    {
        private readonly DefinitionFile _file;
        private readonly DefinitionGroup _group;
        private readonly List<Definition> _definitions = new List<Definition>();

        internal Definitions(DefinitionFile file, DefinitionGroup group)
        {
            _file = file;
            _group = group;
        }

        public int Size => _definitions.Count;

        public Definition get_Item(string name) => _definitions.FirstOrDefault(d => d.Name == name);

        public Definition Create(ExternalDefinitionCreationOptions options)
        {
            if (get_Item(options.Name) != null)
                throw new ArgumentException("A definition of that name already exists in the group.");
            Definition definition = new ExternalDefinition(options.Name, options.Spec, options.GUID ?? Guid.NewGuid(), _group, options.Description, options.Visible);
            _definitions.Add(definition);
            _file.Save();
            return definition;
        }

        internal void Add(Definition definition) => _definitions.Add(definition);

        public IEnumerator<Definition> GetEnumerator() => _definitions.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
