using System.Windows.Forms;

namespace MelreRel.Revit.Extentions.Common.Interfaces
{
    /// <summary>
    /// A browser form that shows the grid of a tree node tagged with TreeViewNodeCommands. The
    /// element browser calls it, through FindForm(), when such a node is selected.
    /// </summary>
    public interface ITreeViewNodeCommandsProceeder
    {
        void AfterSelect(ref DataGridView grid, TreeNode node);
    }
}
