namespace MelreRel.ElementExtentions
{
    /// <summary>One column of an element browser: the parameter name and its localisation code.</summary>
    public class ParameterInfo
    {
        public string Name { get; set; }
        public string mlCode { get; set; }

        public ParameterInfo()
        {
        }

        public override string ToString() => Name;
    }
}
