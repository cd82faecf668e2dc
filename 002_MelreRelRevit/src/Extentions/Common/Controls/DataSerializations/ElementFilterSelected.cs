using System.Collections.Generic;

namespace MelreRel.Revit.Extentions.Common.Controls.DataSerializations
{
    /// <summary>
    /// What is chosen from an element filter: the fields the elements are grouped by, in order.
    /// This is the content of a grouping file.
    /// </summary>
    public class ElementFilterSelected
    {
        public List<string> GroupingFields { get; set; } = new List<string>();

        public ElementFilterSelected()
        {
        }
    }
}
