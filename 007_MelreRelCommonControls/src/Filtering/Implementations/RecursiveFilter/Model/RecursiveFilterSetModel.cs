using System.Collections.Generic;
using MelreRel.Common.Filtering.Model;
using MelreRel.CommonControls.Filtering.Implementations.Persistance;

namespace MelreRel.CommonControls.Filtering.Implementations.RecursiveFilter.Model
{
    /// <summary>
    /// A saved set of filter rules and nested sets, joined by one boolean operation.
    /// </summary>
    public class RecursiveFilterSetModel
    {
        /// <summary>
        /// How the rules and nested sets of this set are joined.
        /// </summary>
        public BooleanOperation BooleanOperation { get; set; }

        /// <summary>
        /// The rules of this set.
        /// </summary>
        public List<PersistedFilterRule> Filters { get; set; } = new List<PersistedFilterRule>();

        /// <summary>
        /// The nested sets; may be null.
        /// </summary>
        public List<RecursiveFilterSetModel> RecursiveSets { get; set; }
    }
}
