using System.Collections.Generic;

namespace MelreRel.Revit.Extentions.Common
{
    /// <summary>
    /// A tree node's tag: one value per command type, e.g. the node's model object and its table.
    /// </summary>
    public class TreeViewNodeCommands
    {
        private readonly Dictionary<TreeViewNodeCommandType, object> _commands = new Dictionary<TreeViewNodeCommandType, object>();

        public TreeViewNodeCommands(TreeViewNodeCommandType type, ref object value)
        {
            AddCommand(type, ref value);
        }

        /// <summary>
        /// Sets the value of a command type; a second value for the same type replaces the first.
        /// </summary>
        public void AddCommand(TreeViewNodeCommandType type, ref object value)
        {
            _commands[type] = value;
        }

        /// <summary>
        /// The value stored under the type; null when there is none.
        /// </summary>
        public object GetCommandValue(TreeViewNodeCommandType type)
        {
            object value;
            return _commands.TryGetValue(type, out value) ? value : null;
        }
    }
}
