namespace MelreRel.Revit.Extentions.Common.FormulaCalculator
{
    /// <summary>
    /// Where a formula operand takes its value from.
    /// </summary>
    public enum NormativeDataItemSource
    {
        /// <summary>The item's own Value.</summary>
        Constant,

        /// <summary>The element's parameter named like the item (its Value when the element has none).</summary>
        Parameter,

        /// <summary>
        /// The result of another formula, stored in the element's parameter named like the item;
        /// FileName may name the data file it comes from.
        /// </summary>
        FormulaResult,
    }
}
