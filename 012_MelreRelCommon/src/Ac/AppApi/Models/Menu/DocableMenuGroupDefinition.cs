using System;

namespace Ac.AppApi.Models.Menu
{
    /// <summary>
    /// How a menu group is shown.
    /// </summary>
    [Serializable]
    public class DocableMenuGroupDefinition
    {
        /// <summary>The group's title.</summary>
        public string Text { get; set; }
    }
}
