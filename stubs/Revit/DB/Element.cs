// Stand-in for the Revit API (Autodesk.Revit.DB), the host program: elements, ids, categories and
// the element classes the add-in tests for. Elements keep their parameters in memory; a parameter
// bound to a category through the document's BindingMap appears on that category's elements.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    public enum BuiltInCategory : long
    {
        INVALID = -1,
        OST_Walls = -2000011,
        OST_Windows = -2000014,
        OST_Doors = -2000023,
        OST_Floors = -2000032,
        OST_Roofs = -2000035,
        OST_Ceilings = -2000038,
        OST_Columns = -2000100,
        OST_GenericModel = -2000151,
        OST_Rooms = -2000160,
        OST_CurtainWallPanels = -2000170,
        OST_Levels = -2000240,
        OST_StructuralFoundation = -2001300,
        OST_RvtLinks = -2001352,
        OST_ProjectInformation = -2003101,
        OST_MEPSpaces = -2003600,
        OST_Phases = -2000341,
    }

    public class ElementId : IEquatable<ElementId>, IComparable<ElementId>
    {
        public static readonly ElementId InvalidElementId = new ElementId(-1L);

        public ElementId(long id) { Value = id; }
        public ElementId(int id) { Value = id; }
        public ElementId(BuiltInCategory category) { Value = (long)category; }
        public ElementId(BuiltInParameter parameter) { Value = (long)parameter; }

        public long Value { get; }
        public int IntegerValue => (int)Value;

        public bool Equals(ElementId other) => !(other is null) && other.Value == Value;
        public override bool Equals(object obj) => Equals(obj as ElementId);
        public override int GetHashCode() => Value.GetHashCode();
        public int CompareTo(ElementId other) => Value.CompareTo(other?.Value ?? long.MinValue);
        public override string ToString() => Value.ToString();

        public static bool operator ==(ElementId a, ElementId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
    }

    public class Element
    {
        private readonly List<Parameter> _parameters = new List<Parameter>();
        private readonly Dictionary<Guid, Entity> _entities = new Dictionary<Guid, Entity>();
        private ElementId _typeId = ElementId.InvalidElementId;
        private string _name;

        public Document Document { get; internal set; }
        public ElementId Id { get; internal set; }
        public string UniqueId { get; set; }
        public Category Category { get; set; }
        public ElementId LevelId { get; set; } = ElementId.InvalidElementId;
        public ElementId CreatedPhaseId { get; set; } = ElementId.InvalidElementId;
        public Location Location { get; set; }

        /// <summary>The axis-aligned box the element occupies; null when unknown.</summary>
        public BoundingBoxXYZ BoundingBox { get; set; }

        public virtual string Name
        {
            get => _name ?? "";
            set => _name = value;
        }

        public bool IsValidObject => Document != null && Document.GetElement(Id) == this;

        /// <summary>
        /// The view argument is ignored and the element's single stored box is returned; in Revit,
        /// passing a view gives the box as seen in that view, or null when the element is not shown
        /// there.
        /// </summary>
        public BoundingBoxXYZ get_BoundingBox(View view) => BoundingBox;

        public ElementId GetTypeId() => _typeId;

        /// <summary>
        /// The type changes with no open transaction required, and the undo is journaled only when
        /// one is open; Revit throws ModificationOutsideTransactionException when a type is changed
        /// outside a transaction.
        /// </summary>
        public ElementId ChangeTypeId(ElementId typeId)
        {
            ElementId old = _typeId;
            _typeId = typeId;
            Document?.Journal(() => _typeId = old);
            return typeId;
        }

        public ParameterSet Parameters
        {
            get
            {
                ParameterSet set = new ParameterSet();
                set.AddRange(_parameters);
                set.AddRange(BoundDefinitions().Select(BoundParameter));
                return set;
            }
        }

        public IList<Parameter> GetOrderedParameters() => Parameters.ToList();

        /// <summary>The first parameter whose name matches: the element's own (built-in parameters by their label), then a bound one.</summary>
        public Parameter LookupParameter(string name)
        {
            Parameter own = _parameters.FirstOrDefault(p => p.Definition.Name == name);
            if (own != null) return own;
            Definition definition = BoundDefinitions().FirstOrDefault(d => d.Name == name);
            return definition == null ? null : BoundParameter(definition);
        }

        public IList<Parameter> GetParameters(string name) => Parameters.Where(p => p.Definition.Name == name).ToList();

        public Parameter get_Parameter(BuiltInParameter parameter) =>
            _parameters.FirstOrDefault(p => p.Definition is InternalDefinition d && d.BuiltInParameter == parameter);

        public Parameter get_Parameter(Guid guid) => Parameters.FirstOrDefault(p => p.GUID == guid);

        public Parameter get_Parameter(Definition definition) => Parameters.FirstOrDefault(p => p.Definition.Name == definition.Name);

        /// <summary>Adds a parameter of its own to the element (a family or built-in parameter in the host).</summary>
        public Parameter AddParameter(string name, ForgeTypeId spec, object value = null)
        {
            Parameter parameter = new Parameter(this, new InternalDefinition(name, spec));
            _parameters.Add(parameter);
            if (value != null) parameter.Assign(value);
            return parameter;
        }

        /// <summary>Adds a built-in parameter, named by its label.</summary>
        public Parameter AddParameter(BuiltInParameter builtInParameter, object value = null)
        {
            Parameter parameter = get_Parameter(builtInParameter);
            if (parameter == null)
            {
                parameter = new Parameter(this, new InternalDefinition(builtInParameter));
                _parameters.Add(parameter);
            }
            if (value != null) parameter.Assign(value);
            return parameter;
        }

        public Entity GetEntity(Schema schema)
        {
            _entities.TryGetValue(schema.GUID, out Entity entity);
            return entity?.Copy() ?? new Entity();
        }

        /// <summary>
        /// The entity is stored without checking for an open transaction; in Revit, SetEntity
        /// outside a transaction throws ModificationOutsideTransactionException.
        /// </summary>
        public void SetEntity(Entity entity)
        {
            Guid key = entity.Schema.GUID;
            _entities.TryGetValue(key, out Entity old);
            _entities[key] = entity.Copy();
            Document?.Journal(() => { if (old == null) _entities.Remove(key); else _entities[key] = old; });
        }

        /// <summary>
        /// Like SetEntity, this changes the element even outside a transaction, which Revit
        /// refuses.
        /// </summary>
        public bool DeleteEntity(Schema schema)
        {
            Guid key = schema.GUID;
            if (!_entities.TryGetValue(key, out Entity old)) return false;
            _entities.Remove(key);
            Document?.Journal(() => _entities[key] = old);
            return true;
        }

        public IList<Guid> GetEntitySchemaGuids() => _entities.Keys.ToList();

        private IEnumerable<Definition> BoundDefinitions()
        {
            if (Document == null || Category == null) return Enumerable.Empty<Definition>();
            return Document.ParameterBindings.DefinitionsFor(this);
        }

        private Parameter BoundParameter(Definition definition)
        {
            var key = Tuple.Create(Id.Value, definition.Name);
            if (!Document.BoundParameters.TryGetValue(key, out Parameter parameter))
            {
                parameter = new Parameter(this, definition);
                Document.BoundParameters[key] = parameter;
            }
            return parameter;
        }

        internal double BuiltInDouble(BuiltInParameter builtInParameter) => get_Parameter(builtInParameter)?.AsDouble() ?? 0;

        internal string BuiltInString(BuiltInParameter builtInParameter) => get_Parameter(builtInParameter)?.AsString();

        internal void SetBuiltIn(BuiltInParameter builtInParameter, object value) => AddParameter(builtInParameter, value);

        /// <summary>Elements deleted together with this one.</summary>
        internal virtual IEnumerable<Element> Dependents => Enumerable.Empty<Element>();

        public override string ToString() => GetType().Name + " " + Id;
    }

    public class ElementType : Element
    {
        public string FamilyName { get; set; } = "";
    }

    public enum CategoryType { Invalid = 0, Model = 1, Annotation = 2, Internal = 3, AnalyticalModel = 4 }

    public class Category
    {
        internal Category(ElementId id, string name)
        {
            Id = id;
            Name = name;
        }

        public ElementId Id { get; }
        public string Name { get; }
        public BuiltInCategory BuiltInCategory => Enum.IsDefined(typeof(BuiltInCategory), Id.Value) ? (BuiltInCategory)Id.Value : BuiltInCategory.INVALID;
        /// <summary>
        /// Always true here; in Revit some categories do not allow bound parameters and report
        /// false.
        /// </summary>
        public bool AllowsBoundParameters => true;

        /// <summary>Model for every category but project information, phases (Internal) and levels (Annotation).</summary>
        public CategoryType CategoryType
        {
            get
            {
                switch (BuiltInCategory)
                {
                    case BuiltInCategory.OST_ProjectInformation:
                    case BuiltInCategory.OST_Phases: return CategoryType.Internal;
                    case BuiltInCategory.OST_Levels: return CategoryType.Annotation;
                    default: return CategoryType.Model;
                }
            }
        }

        public override bool Equals(object obj) => obj is Category other && other.Id == Id;
        public override int GetHashCode() => Id.GetHashCode();
    }

    public class Categories : IEnumerable<Category>
    {
        private readonly Dictionary<long, Category> _categories = new Dictionary<long, Category>();

        internal Categories()
        {
            foreach (BuiltInCategory category in Enum.GetValues(typeof(BuiltInCategory)))
            {
                if (category != BuiltInCategory.INVALID)
                    _categories[(long)category] = new Category(new ElementId(category), LabelUtils.GetLabelFor(category));
            }
        }

        public int Size => _categories.Count;

        public Category get_Item(BuiltInCategory category)
        {
            _categories.TryGetValue((long)category, out Category result);
            return result;
        }

        public Category get_Item(string name) => _categories.Values.FirstOrDefault(c => c.Name == name);

        public IEnumerator<Category> GetEnumerator() => _categories.Values.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Settings
    {
        internal Settings(Document document) { Categories = new Categories(); }

        public Categories Categories { get; }
    }

    public class CategorySet : IEnumerable<Category>
    {
        private readonly List<Category> _categories = new List<Category>();

        public int Size => _categories.Count;
        public bool IsEmpty => _categories.Count == 0;

        public bool Insert(Category category)
        {
            if (category == null || Contains(category)) return false;
            _categories.Add(category);
            return true;
        }

        public bool Contains(Category category) => category != null && _categories.Any(c => c.Id == category.Id);

        public bool Erase(Category category) => _categories.RemoveAll(c => c.Id == category.Id) > 0;

        public IEnumerator<Category> GetEnumerator() => _categories.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ElementSet : IEnumerable<Element>
    {
        private readonly List<Element> _elements = new List<Element>();

        public int Size => _elements.Count;
        public bool IsEmpty => _elements.Count == 0;
        public void Insert(Element element) => _elements.Add(element);

        public IEnumerator<Element> GetEnumerator() => _elements.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ProjectInfo : Element { }

    public class Phase : Element { }

    public class View : Element { }

    public class Level : Element
    {
        public double Elevation { get; set; }
    }

    public class Instance : Element { }

    public class RevitLinkInstance : Instance
    {
        public Document LinkDocument { get; set; }

        public Document GetLinkDocument() => LinkDocument;
    }

    public class FamilySymbol : ElementType { }

    public class FamilyInstance : Instance
    {
        public Element Host { get; set; }
        /// <summary>
        /// This is a fixed default that stays until it is set; in Revit the property is read-only
        /// and follows from how the instance is placed.
        /// </summary>
        public XYZ FacingOrientation { get; set; } = new XYZ(0, 1, 0);
        public FamilySymbol Symbol => Document?.GetElement(GetTypeId()) as FamilySymbol;
    }

    public enum WallKind { Unknown = -1, Basic = 0, Curtain = 1, Stacked = 2 }

    public class WallType : ElementType
    {
        public WallKind Kind { get; set; } = WallKind.Basic;

        /// <summary>Thickness in feet, also the type's read-only built-in Width parameter, as in the host.</summary>
        public double Width
        {
            get => BuiltInDouble(BuiltInParameter.WALL_ATTR_WIDTH_PARAM);
            set => SetBuiltIn(BuiltInParameter.WALL_ATTR_WIDTH_PARAM, value);
        }

        public WallType() { AddParameter(BuiltInParameter.WALL_ATTR_WIDTH_PARAM, 0.0).IsReadOnly = true; }
    }

    public class Wall : Element
    {
        public WallType WallType => Document?.GetElement(GetTypeId()) as WallType;

        /// <summary>Thickness in feet; the wall type's when not set on the wall.</summary>
        public double Width
        {
            // A wall can hold its own width through the setter; in Revit Wall.Width is read-only
            // and comes from the wall type.
            get => _width ?? WallType?.Width ?? 0;
            set => _width = value;
        }
        private double? _width;

        /// <summary>The exterior direction of the wall.</summary>
        public XYZ Orientation { get; set; } = new XYZ(0, 1, 0);
    }

    public class FloorType : ElementType { }

    public class Floor : Element
    {
        public FloorType FloorType => Document?.GetElement(GetTypeId()) as FloorType;
    }

    public class RoofType : ElementType { }

    public class RoofBase : Element
    {
        public RoofType RoofType => Document?.GetElement(GetTypeId()) as RoofType;
    }

    public class FootPrintRoof : RoofBase { }

    public class Ceiling : Element { }

    public abstract class SpatialElement : Element
    {
        public string Number
        {
            get => BuiltInString(BuiltInParameter.ROOM_NUMBER) ?? "";
            set => SetBuiltIn(BuiltInParameter.ROOM_NUMBER, value);
        }

        public override string Name
        {
            // This returns the ROOM_NAME value alone; in Revit a room's Name getter gives the name
            // and number together, such as "Office 101".
            get => BuiltInString(BuiltInParameter.ROOM_NAME) ?? "";
            set => SetBuiltIn(BuiltInParameter.ROOM_NAME, value);
        }

        /// <summary>Area in square feet.</summary>
        public double Area
        {
            // Area and Volume are stored values set by hand, not computed from any boundary; in
            // Revit both are read-only and computed, and Area is 0 for an unplaced or unbounded
            // room.
            get => BuiltInDouble(BuiltInParameter.ROOM_AREA);
            set => SetBuiltIn(BuiltInParameter.ROOM_AREA, value);
        }

        public double Volume
        {
            get => BuiltInDouble(BuiltInParameter.ROOM_VOLUME);
            set => SetBuiltIn(BuiltInParameter.ROOM_VOLUME, value);
        }

        public Level Level => Document?.GetElement(LevelId) as Level;
    }

    public abstract class Location { }

    public class LocationPoint : Location
    {
        public LocationPoint(XYZ point) { Point = point; }
        public XYZ Point { get; set; }
    }

    public class LocationCurve : Location
    {
        public LocationCurve(Curve curve) { Curve = curve; }
        public Curve Curve { get; set; }
    }

    public class BoundingBoxXYZ
    {
        public BoundingBoxXYZ() { }
        public BoundingBoxXYZ(XYZ min, XYZ max) { Min = min; Max = max; }

        public XYZ Min { get; set; }
        public XYZ Max { get; set; }

        internal bool Contains(XYZ p) =>
            Min != null && Max != null &&
            p.X >= Min.X && p.X <= Max.X && p.Y >= Min.Y && p.Y <= Max.Y && p.Z >= Min.Z && p.Z <= Max.Z;
    }
}

namespace Autodesk.Revit.DB.Architecture
{
    public class Room : SpatialElement { }
}

namespace Autodesk.Revit.DB.Mechanical
{
    using Autodesk.Revit.DB.Architecture;

    public class Space : SpatialElement
    {
        /// <summary>The room the space lies in; null when none.</summary>
        public Room Room { get; set; }
    }
}
