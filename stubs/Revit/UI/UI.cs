// Stand-in for the Revit API UI (Autodesk.Revit.UI), the host program: the external command and
// application interfaces, the active document and its selection, and a ribbon that keeps the items
// an add-in creates so a host can list them.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalCommandAvailability
    {
        bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories);
    }

    public class ExternalCommandData
    {
        public ExternalCommandData(UIApplication application) { Application = application; }

        public UIApplication Application { get; }
        /// <summary>
        /// Always null here, unlike Revit, where it gives the active view.
        /// </summary>
        public View View => null;
    }

    public class UIApplication
    {
        public UIApplication(ApplicationServices.Application application) { Application = application; }

        public ApplicationServices.Application Application { get; }
        public UIDocument ActiveUIDocument { get; set; }
    }

    public class UIDocument
    {
        public UIDocument(Document document)
        {
            Document = document;
            Selection = new Selection.Selection(document);
        }

        public Document Document { get; }
        public Selection.Selection Selection { get; }
        public View ActiveView { get; set; }

        /// <summary>
        /// Does nothing here, while Revit redraws the active view.
        /// </summary>
        public void RefreshActiveView() { }

        /// <summary>
        /// Does nothing here, while Revit shows and zooms to the elements.
        /// </summary>
        public void ShowElements(ICollection<ElementId> ids) { }

        public void ShowElements(ElementId id) { }
    }

    /// <summary>The application as an add-in sees it at start-up: it can create ribbon tabs and panels.</summary>
    public class UIControlledApplication
    {
        private readonly List<RibbonPanel> _panels = new List<RibbonPanel>();
        private readonly List<string> _tabs = new List<string>();

        public UIControlledApplication(ApplicationServices.Application application) { ControlledApplication = application; }

        public ApplicationServices.Application ControlledApplication { get; }

        public IList<string> Tabs => _tabs.ToList();

        public void CreateRibbonTab(string tabName)
        {
            if (_tabs.Contains(tabName)) throw new ArgumentException("A tab with this name already exists.");
            _tabs.Add(tabName);
        }

        public RibbonPanel CreateRibbonPanel(string panelName) => CreateRibbonPanel("Add-Ins", panelName);

        /// <summary>
        /// Unlike Revit, a second panel with the same name on a tab does not throw here.
        /// </summary>
        public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
        {
            if (tabName != "Add-Ins" && !_tabs.Contains(tabName)) throw new ArgumentException("The tab does not exist.");
            RibbonPanel panel = new RibbonPanel(tabName, panelName);
            _panels.Add(panel);
            return panel;
        }

        public List<RibbonPanel> GetRibbonPanels() => _panels.ToList();

        public List<RibbonPanel> GetRibbonPanels(string tabName) => _panels.Where(p => p.Tab == tabName).ToList();
    }

    public abstract class RibbonItemData
    {
        protected RibbonItemData(string name, string text)
        {
            Name = name;
            Text = text;
        }

        public string Name { get; }
        public string Text { get; set; }
        public string ToolTip { get; set; }
        public System.Drawing.Image LargeImage { get; set; }
        public System.Drawing.Image Image { get; set; }
    }

    public class PushButtonData : RibbonItemData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text)
        {
            AssemblyName = assemblyName;
            ClassName = className;
        }

        public string AssemblyName { get; }
        public string ClassName { get; }
        public string AvailabilityClassName { get; set; }
    }

    public class PulldownButtonData : RibbonItemData
    {
        public PulldownButtonData(string name, string text) : base(name, text) { }
    }

    public abstract class RibbonItem
    {
        protected RibbonItem(RibbonItemData data)
        {
            Name = data.Name;
            ItemText = data.Text;
            ToolTip = data.ToolTip;
            LargeImage = data.LargeImage;
            Image = data.Image;
        }

        public string Name { get; }
        public string ItemText { get; set; }
        public string ToolTip { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public System.Drawing.Image LargeImage { get; set; }
        public System.Drawing.Image Image { get; set; }
    }

    public class PushButton : RibbonItem
    {
        internal PushButton(PushButtonData data) : base(data)
        {
            AssemblyName = data.AssemblyName;
            ClassName = data.ClassName;
            AvailabilityClassName = data.AvailabilityClassName;
        }

        public string AssemblyName { get; }
        public string ClassName { get; }
        public string AvailabilityClassName { get; set; }
    }

    public class PulldownButton : RibbonItem
    {
        private readonly List<PushButton> _items = new List<PushButton>();

        internal PulldownButton(PulldownButtonData data) : base(data) { }

        public PushButton AddPushButton(PushButtonData data)
        {
            PushButton button = new PushButton(data);
            _items.Add(button);
            return button;
        }

        public void AddSeparator() { }

        public IList<PushButton> GetItems() => _items.ToList();
    }

    public class RibbonPanel
    {
        private readonly List<RibbonItem> _items = new List<RibbonItem>();

        internal RibbonPanel(string tab, string name)
        {
            Tab = tab;
            Name = name;
        }

        public string Tab { get; }
        public string Name { get; }
        public string Title { get; set; }

        public RibbonItem AddItem(RibbonItemData data)
        {
            // Unlike Revit, an item whose name is already in the panel is added here rather than
            // refused with an exception.
            RibbonItem item = data is PulldownButtonData pulldown ? new PulldownButton(pulldown) : (RibbonItem)new PushButton((PushButtonData)data);
            _items.Add(item);
            return item;
        }

        /// <summary>
        /// Adds nothing here, so GetItems lists no separators, unlike Revit.
        /// </summary>
        public void AddSeparator() { }

        public IList<RibbonItem> GetItems() => _items.ToList();
    }
}

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType { Nothing, Element, PointOnElement, Edge, Face, LinkedElement, Subelement }

    public class Selection
    {
        private readonly Document _document;
        private List<ElementId> _ids = new List<ElementId>();

        internal Selection(Document document) { _document = document; }

        /// <summary>
        /// Elements the user will pick, in order. The stand-in has no view to click in: picking takes
        /// the next queued element, and with none queued the user has cancelled.
        /// </summary>
        public Queue<ElementId> PendingPicks { get; } = new Queue<ElementId>();

        public ICollection<ElementId> GetElementIds() => _ids.ToList();

        public void SetElementIds(ICollection<ElementId> ids) => _ids = ids.ToList();

        public Reference PickObject(ObjectType objectType) => PickObject(objectType, "");

        /// <summary>
        /// The object type and the prompt are ignored here, so each pick gives a whole-element
        /// reference, while Revit picks the kind asked for and shows the prompt.
        /// </summary>
        public Reference PickObject(ObjectType objectType, string statusPrompt)
        {
            if (PendingPicks.Count == 0)
                throw new Exceptions.OperationCanceledException("The user cancelled the pick.");
            ElementId id = PendingPicks.Dequeue();
            if (_document.GetElement(id) == null) throw new ArgumentException("The picked element is not in the document.");
            return new Reference(id);
        }
    }
}

namespace Autodesk.Revit.DB
{
    public class Reference
    {
        public Reference(ElementId id) { ElementId = id; }

        public ElementId ElementId { get; }
        /// <summary>
        /// Always the invalid id here, while in Revit a reference into a linked file gives the
        /// linked element.
        /// </summary>
        public ElementId LinkedElementId => ElementId.InvalidElementId;
    }
}
