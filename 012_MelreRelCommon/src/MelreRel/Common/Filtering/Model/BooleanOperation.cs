namespace MelreRel.Common.Filtering.Model
{
    /// <summary>
    /// How a composition joins its member filters.
    /// </summary>
    public enum BooleanOperation
    {
        /// <summary>
        /// An element passes when it passes every member.
        /// </summary>
        And,

        /// <summary>
        /// An element passes when it passes at least one member.
        /// </summary>
        Or
    }
}
