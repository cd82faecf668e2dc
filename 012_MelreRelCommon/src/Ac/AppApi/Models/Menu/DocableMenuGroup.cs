using System;
using System.Collections.Generic;

namespace Ac.AppApi.Models.Menu
{
    /// <summary>
    /// One group of a dockable menu: its title and its items, in display order.
    /// </summary>
    [Serializable]
    public class DocableMenuGroup
    {
        public DocableMenuGroupDefinition Definition { get; } = new DocableMenuGroupDefinition();

        public List<DockableMenuItem> MenuItems { get; } = new List<DockableMenuItem>();
    }
}
