namespace MelreRel.CommonControls.Filtering.Implementations.Persistance
{
    /// <summary>
    /// A saved filter rule: which available filter to use and the value it compares against.
    /// </summary>
    public class PersistedFilterRule
    {
        /// <summary>
        /// Name of the filter (IFilterBy.Name) the rule uses.
        /// </summary>
        public string FilterName { get; set; }

        /// <summary>
        /// The value the filter compares against.
        /// </summary>
        public object Value { get; set; }
    }
}
