namespace MelreRel.Revit.Extentions.Common
{
    /// <summary>
    /// The kinds of value a tree node carries in its <see cref="TreeViewNodeCommands"/> tag.
    /// </summary>
    public enum TreeViewNodeCommandType
    {
        /// <summary>The model object the node stands for (surface, opening, corner...).</summary>
        GeometryData = 1,

        /// <summary>The node's table of values, shown in the grid when the node is selected.</summary>
        DescriptionData = 2,

        /// <summary>
        /// The third command slot. It is the description slot under another name: the nodes are
        /// tagged with DescriptionData and the analytical-spaces dialog reads Command_03.
        /// </summary>
        Command_03 = DescriptionData,
    }
}
