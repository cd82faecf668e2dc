using System;
using System.Drawing;

namespace Ac.AppApi.Models.Menu
{
    /// <summary>
    /// One item of a dockable menu: the command class it runs, in which assembly, with its text
    /// and optional icon.
    /// </summary>
    [Serializable]
    public class DockableMenuItem
    {
        public DockableMenuItem(string id, string text, string assemblyPath, string className, Image icon)
        {
            Id = id;
            Text = text;
            AssemblyPath = assemblyPath;
            ClassName = className;
            Icon = icon;
        }

        public string Id { get; }

        public string Text { get; }

        /// <summary>Full path of the assembly that holds the command class.</summary>
        public string AssemblyPath { get; }

        /// <summary>Full name of the command class.</summary>
        public string ClassName { get; }

        /// <summary>The item's icon; null for none.</summary>
        public Image Icon { get; }
    }
}
