using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelreRel.ElementExtentions;

namespace MelreRel.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// The element browser of FormModifyElements2: the grid control bidBrowser and what a controller asks
    /// of it (the application, the elements and the selected cells).
    /// </summary>
    public class ElementBrowserModify2 : UserControl
    {
        public BidBrowserModify2 bidBrowser;
        private UIApplication _uiApp;

        public ElementBrowserModify2()
        {
            bidBrowser = new BidBrowserModify2 { Dock = DockStyle.Fill };
            Name = "elementBrowser";
            Controls.Add(bidBrowser);
        }

        /// <summary>The application the browser works in; set by FormModifyElements2.ShowDialog(UIApplication).</summary>
        public UIApplication uiApp
        {
            get { return _uiApp; }
            set
            {
                _uiApp = value;
                bidBrowser.uiApp = value;
            }
        }

        /// <summary>The second library folder of the browser (the form passes it on; nothing here reads it).</summary>
        public string BidLibraryLocation { get; set; }

        /// <summary>The distinct categories of the browser's elements.</summary>
        public List<Category> GetAllElementsCategories()
        {
            return bidBrowser.Elements.Select(i => i.Element.Category).Where(c => c != null).Distinct().ToList();
        }

        /// <summary>The elements of the rows that hold a selected cell.</summary>
        public List<Element> GetSelectedElements()
        {
            return bidBrowser.GetSelectedElementInfoCSList().Select(i => i.Element).ToList();
        }

        /// <summary>The columns that hold a selected cell; a parameter column is named after its parameter.</summary>
        public List<DataGridViewColumn> GetSelectedColumns()
        {
            return bidBrowser.GetSelectedColumns();
        }

        public List<ElementInfoCS> GetSelectedElementInfoCSList()
        {
            return bidBrowser.GetSelectedElementInfoCSList();
        }
    }
}
