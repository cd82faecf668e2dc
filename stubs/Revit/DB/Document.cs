// Stand-in for the Revit API (Autodesk.Revit.DB), the host program: a document that holds its
// elements, categories, parameter bindings and extensible-storage entities in memory. Every change
// made inside a transaction is journaled, so RollBack restores the document as it was.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;

namespace Autodesk.Revit.DB
{
    public enum DisplayUnit { IMPERIAL, METRIC }

    public enum UnitSystem { Imperial, Metric }

    public enum TransactionStatus { Uninitialized, Started, RolledBack, Committed, Pending, Error, Proceed }

    public class Document : IDisposable
    {
        private readonly Dictionary<long, Element> _elements = new Dictionary<long, Element>();
        private readonly Dictionary<string, Element> _byUniqueId = new Dictionary<string, Element>();
        private readonly Stack<List<Action>> _journals = new Stack<List<Action>>();
        private long _nextId = 100000;

        internal readonly Dictionary<Tuple<long, string>, Parameter> BoundParameters = new Dictionary<Tuple<long, string>, Parameter>();

        public Document(ApplicationServices.Application application, UnitSystem unitSystem)
        {
            Application = application;
            DisplayUnitSystem = unitSystem == UnitSystem.Metric ? DisplayUnit.METRIC : DisplayUnit.IMPERIAL;
            Settings = new Settings(this);
            ParameterBindings = new BindingMap(this);
            Title = "Project1";
            Phase phase = AddElement(new Phase { Name = "New Construction" }, BuiltInCategory.OST_Phases);
            Phases = new PhaseArray { phase };
            ProjectInformation = AddElement(new ProjectInfo { Name = "Project Information" }, BuiltInCategory.OST_ProjectInformation);
        }

        public ApplicationServices.Application Application { get; }
        public string Title { get; set; }
        public string PathName { get; set; } = "";
        public bool IsLinked { get; set; }
        /// <summary>True for a document opened read-only: its elements cannot be changed.</summary>
        public bool IsReadOnly { get; set; }
        public DisplayUnit DisplayUnitSystem { get; }
        public Settings Settings { get; }
        public BindingMap ParameterBindings { get; }
        public ProjectInfo ProjectInformation { get; }
        public PhaseArray Phases { get; }
        public bool IsModifiable => _journals.Count > 0;

        /// <summary>Analysis spaces the energy analysis model of this document returns.</summary>
        public IList<Analysis.EnergyAnalysisSpace> EnergyAnalysisSpaces { get; } = new List<Analysis.EnergyAnalysisSpace>();

        /// <summary>
        /// Adds an element to the document: gives it an id, a unique id and the category. Test
        /// documents and the stand-in itself build their content through this.
        /// </summary>
        public T AddElement<T>(T element, BuiltInCategory category = BuiltInCategory.INVALID) where T : Element
        {
            long id = _nextId++;
            element.Document = this;
            element.Id = new ElementId(id);
            if (string.IsNullOrEmpty(element.UniqueId))
                element.UniqueId = Guid.NewGuid().ToString() + "-" + id.ToString("x8");
            if (category != BuiltInCategory.INVALID)
                element.Category = Settings.Categories.get_Item(category);
            _elements[id] = element;
            _byUniqueId[element.UniqueId] = element;
            Journal(() => { _elements.Remove(id); _byUniqueId.Remove(element.UniqueId); });
            return element;
        }

        public Element GetElement(ElementId id)
        {
            if (id == null) return null;
            _elements.TryGetValue(id.Value, out Element element);
            return element;
        }

        public Element GetElement(string uniqueId)
        {
            if (uniqueId == null) return null;
            _byUniqueId.TryGetValue(uniqueId, out Element element);
            return element;
        }

        public ICollection<ElementId> Delete(ElementId id)
        {
            RequireTransaction();
            Element element = GetElement(id);
            if (element == null) throw new ArgumentException("The element does not exist in the document.");
            var deleted = new List<ElementId>();
            foreach (Element e in new[] { element }.Concat(element.Dependents).Where(e => e.IsValidObject))
            {
                _elements.Remove(e.Id.Value);
                _byUniqueId.Remove(e.UniqueId);
                Journal(() => { _elements[e.Id.Value] = e; _byUniqueId[e.UniqueId] = e; });
                deleted.Add(e.Id);
            }
            return deleted;
        }

        /// <summary>Regeneration has nothing to recompute in the stand-in.</summary>
        public void Regenerate() { }

        /// <summary>
        /// The phase argument is ignored, and the element with the lowest id whose bounding box
        /// holds the point is returned; in Revit the phase decides which rooms or spaces are
        /// searched.
        /// </summary>
        public Space GetSpaceAtPoint(XYZ point, Phase phase) => ElementAtPoint<Space>(point);

        public Room GetRoomAtPoint(XYZ point, Phase phase) => ElementAtPoint<Room>(point);

        public Space GetSpaceAtPoint(XYZ point) => ElementAtPoint<Space>(point);

        public Room GetRoomAtPoint(XYZ point) => ElementAtPoint<Room>(point);

        /// <summary>No geometry engine: a spatial element contains the points inside its bounding box.</summary>
        private T ElementAtPoint<T>(XYZ point) where T : SpatialElement
        {
            return Elements.OfType<T>().FirstOrDefault(e => e.BoundingBox != null && e.BoundingBox.Contains(point));
        }

        public void Dispose() { }

        /// <summary>
        /// Nothing is saved or closed and true is returned, so the document stays usable
        /// afterwards; in Revit a closed document can no longer be used.
        /// </summary>
        public bool Close(bool save) => true;

        internal IEnumerable<Element> Elements => _elements.Values.OrderBy(e => e.Id.Value).ToList();

        internal void RequireTransaction()
        {
            if (IsReadOnly)
                throw new InvalidOperationException("The document is read-only.");
            if (!IsModifiable)
                throw new Exceptions.ModificationOutsideTransactionException("Attempt to modify the model outside of transaction.");
        }

        /// <summary>Records how to undo a change made inside the open transaction.</summary>
        internal void Journal(Action undo)
        {
            if (_journals.Count > 0) _journals.Peek().Add(undo);
        }

        internal void OpenJournal() => _journals.Push(new List<Action>());

        internal void CloseJournal(bool keep)
        {
            List<Action> journal = _journals.Pop();
            if (keep)
            {
                if (_journals.Count > 0) _journals.Peek().AddRange(journal);
                return;
            }
            for (int i = journal.Count - 1; i >= 0; i--) journal[i]();
        }

        internal int OpenJournals => _journals.Count;
    }

    public class PhaseArray : List<Phase>
    {
        public int Size => Count;
        public Phase get_Item(int index) => this[index];
    }

    public class Transaction : IDisposable
    {
        private readonly Document _document;
        private TransactionStatus _status = TransactionStatus.Uninitialized;

        public Transaction(Document document) { _document = document; }
        public Transaction(Document document, string name) : this(document) { Name = name; }

        public string Name { get; private set; }

        public TransactionStatus Start(string name)
        {
            Name = name;
            return Start();
        }

        public TransactionStatus Start()
        {
            if (_status == TransactionStatus.Started || _document.IsModifiable)
                throw new InvalidOperationException("A transaction is already open in this document.");
            _document.OpenJournal();
            return _status = TransactionStatus.Started;
        }

        public TransactionStatus Commit()
        {
            RequireStarted();
            _document.CloseJournal(true);
            return _status = TransactionStatus.Committed;
        }

        public TransactionStatus RollBack()
        {
            RequireStarted();
            _document.CloseJournal(false);
            return _status = TransactionStatus.RolledBack;
        }

        public TransactionStatus GetStatus() => _status;

        public bool HasStarted() => _status == TransactionStatus.Started;

        private void RequireStarted()
        {
            if (_status != TransactionStatus.Started)
                throw new InvalidOperationException("The transaction has not been started.");
        }

        public void Dispose()
        {
            if (_status == TransactionStatus.Started) RollBack();
        }
    }

    public class SubTransaction : IDisposable
    {
        private readonly Document _document;
        private TransactionStatus _status = TransactionStatus.Uninitialized;

        public SubTransaction(Document document) { _document = document; }

        public TransactionStatus Start()
        {
            if (!_document.IsModifiable)
                throw new InvalidOperationException("A sub-transaction needs an open transaction.");
            _document.OpenJournal();
            return _status = TransactionStatus.Started;
        }

        public TransactionStatus Commit()
        {
            if (_status != TransactionStatus.Started) throw new InvalidOperationException("The sub-transaction has not been started.");
            _document.CloseJournal(true);
            return _status = TransactionStatus.Committed;
        }

        public TransactionStatus RollBack()
        {
            if (_status != TransactionStatus.Started) throw new InvalidOperationException("The sub-transaction has not been started.");
            _document.CloseJournal(false);
            return _status = TransactionStatus.RolledBack;
        }

        public TransactionStatus GetStatus() => _status;

        public bool HasStarted() => _status == TransactionStatus.Started;

        public void Dispose()
        {
            if (_status == TransactionStatus.Started) RollBack();
        }
    }

    /// <summary>Collects the document's elements; filters apply in the order they are called.</summary>
    public class FilteredElementCollector : IEnumerable<Element>
    {
        private IEnumerable<Element> _elements;

        /// <summary>
        /// The collector can be enumerated with no filter applied; in Revit, iterating or
        /// extracting elements from an unfiltered collector throws InvalidOperationException.
        /// </summary>
        public FilteredElementCollector(Document document)
        {
            _elements = document.Elements;
        }

        /// <summary>
        /// An empty id set gives an empty collector here, and ids not in the document are dropped;
        /// in Revit an empty id set throws ArgumentException.
        /// </summary>
        public FilteredElementCollector(Document document, ICollection<ElementId> ids)
        {
            _elements = ids.Select(document.GetElement).Where(e => e != null).ToList();
        }

        public FilteredElementCollector OfCategory(BuiltInCategory category)
        {
            _elements = _elements.Where(e => e.Category != null && e.Category.Id.Value == (long)category).ToList();
            return this;
        }

        /// <summary>
        /// Any type is accepted and matched by IsInstanceOfType; in Revit some API-only types, such
        /// as Room, throw ArgumentException and must be collected through a base class such as
        /// SpatialElement.
        /// </summary>
        public FilteredElementCollector OfClass(Type type)
        {
            _elements = _elements.Where(e => type.IsInstanceOfType(e)).ToList();
            return this;
        }

        public FilteredElementCollector WhereElementIsNotElementType()
        {
            _elements = _elements.Where(e => !(e is ElementType)).ToList();
            return this;
        }

        public FilteredElementCollector WhereElementIsElementType()
        {
            _elements = _elements.Where(e => e is ElementType).ToList();
            return this;
        }

        public IList<Element> ToElements() => _elements.ToList();

        public ICollection<ElementId> ToElementIds() => _elements.Select(e => e.Id).ToList();

        public Element FirstElement() => _elements.FirstOrDefault();

        public int GetElementCount() => _elements.Count();

        public IEnumerator<Element> GetEnumerator() => _elements.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    /// <summary>Factory of the application: bindings and category sets.</summary>
    public class Application
    {
        public InstanceBinding NewInstanceBinding(CategorySet categories) => new InstanceBinding(categories);

        public TypeBinding NewTypeBinding(CategorySet categories) => new TypeBinding(categories);

        public CategorySet NewCategorySet() => new CategorySet();
    }
}
