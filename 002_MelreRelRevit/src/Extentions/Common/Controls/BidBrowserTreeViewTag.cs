using System.Data;

namespace MelreRel.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// Tag of the element browser's row nodes: the table row of the node's element.
    /// </summary>
    public class BidBrowserTreeViewTag
    {
        public BidBrowserTreeViewTag(DataRow row)
        {
            Row = row;
        }

        public DataRow Row { get; }
    }
}
