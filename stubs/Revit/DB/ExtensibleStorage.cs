// Stand-in for the Revit API (Autodesk.Revit.DB.ExtensibleStorage), the host program: schemas of
// named simple fields and entities that elements carry.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public enum AccessLevel { Public, Vendor, Application }

    public class Field
    {
        internal Field(string name, Type valueType)
        {
            FieldName = name;
            ValueType = valueType;
        }

        public string FieldName { get; }
        public Type ValueType { get; }
    }

    public class Schema
    {
        private static readonly Dictionary<Guid, Schema> Registry = new Dictionary<Guid, Schema>();
        private readonly Dictionary<string, Field> _fields = new Dictionary<string, Field>();

        internal Schema(Guid guid, string name, IEnumerable<Field> fields)
        {
            GUID = guid;
            SchemaName = name;
            foreach (Field field in fields) _fields[field.FieldName] = field;
        }

        public Guid GUID { get; }
        public string SchemaName { get; }

        public Field GetField(string name)
        {
            _fields.TryGetValue(name, out Field field);
            return field;
        }

        public IList<Field> ListFields() => new List<Field>(_fields.Values);

        public static Schema Lookup(Guid guid)
        {
            lock (Registry)
            {
                Registry.TryGetValue(guid, out Schema schema);
                return schema;
            }
        }

        public static IList<Schema> ListSchemas()
        {
            lock (Registry) return new List<Schema>(Registry.Values);
        }

        internal static Schema Register(Schema schema)
        {
            lock (Registry)
            {
                if (Registry.ContainsKey(schema.GUID))
                    throw new InvalidOperationException("A schema with this GUID already exists.");
                Registry[schema.GUID] = schema;
                return schema;
            }
        }
    }

    public class SchemaBuilder
    {
        private readonly Guid _guid;
        private readonly List<Field> _fields = new List<Field>();
        private string _name = "";

        public SchemaBuilder(Guid guid) { _guid = guid; }

        public SchemaBuilder SetSchemaName(string name)
        {
            _name = name;
            return this;
        }

        /// <summary>
        /// Read and write access levels and the vendor id are ignored in this stub and return the
        /// builder unchanged, unlike Revit, where they are stored on the schema and checked when
        /// entities are read or written.
        /// </summary>
        public SchemaBuilder SetReadAccessLevel(AccessLevel level) => this;

        public SchemaBuilder SetWriteAccessLevel(AccessLevel level) => this;

        public SchemaBuilder SetVendorId(string vendorId) => this;

        public FieldBuilder AddSimpleField(string name, Type valueType)
        {
            _fields.Add(new Field(name, valueType));
            return new FieldBuilder();
        }

        public Schema Finish() => Schema.Register(new Schema(_guid, _name, _fields));
    }

    public class FieldBuilder
    {
        /// <summary>
        /// The documentation text is dropped in this stub, unlike Revit, where it is kept as the
        /// field's documentation.
        /// </summary>
        public FieldBuilder SetDocumentation(string text) => this;
    }

    public class Entity
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Entity() { }

        public Entity(Schema schema) { Schema = schema; }

        public Schema Schema { get; }

        public bool IsValid() => Schema != null;

        public T Get<T>(string fieldName)
        {
            Field field = Schema?.GetField(fieldName) ?? throw new ArgumentException("No such field in the schema: " + fieldName);
            return _values.TryGetValue(field.FieldName, out object value) ? (T)value : default(T);
        }

        public void Set<T>(string fieldName, T value)
        {
            Field field = Schema?.GetField(fieldName) ?? throw new ArgumentException("No such field in the schema: " + fieldName);
            if (field.ValueType != typeof(T)) throw new ArgumentException("The value type does not match the field.");
            _values[fieldName] = value;
        }

        internal Entity Copy()
        {
            Entity copy = new Entity(Schema);
            foreach (var pair in _values) copy._values[pair.Key] = pair.Value;
            return copy;
        }
    }
}
