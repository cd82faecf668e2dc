using System.Collections.Generic;

namespace MelreRel.Revit.Extentions.Common.Controls.DataSerializations
{
    /// <summary>
    /// One parameter of an element filter: its name, the localisation code of its caption and the
    /// groups it belongs to.
    /// </summary>
    public class Field
    {
        public string Name { get; set; }
        public string mlCode { get; set; }
        public List<string> GroupCollection { get; set; } = new List<string>();

        public Field()
        {
        }

        public override string ToString() => Name;
    }
}
