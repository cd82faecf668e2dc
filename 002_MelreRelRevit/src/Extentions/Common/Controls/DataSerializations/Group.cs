namespace MelreRel.Revit.Extentions.Common.Controls.DataSerializations
{
    /// <summary>
    /// A named group of fields of an element filter, e.g. the parameters a browser shows as columns.
    /// </summary>
    public class Group
    {
        public string Name { get; set; }

        public Group()
        {
        }

        public override string ToString() => Name;
    }
}
