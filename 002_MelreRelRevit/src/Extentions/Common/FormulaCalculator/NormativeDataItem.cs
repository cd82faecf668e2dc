/*
 * A named operand of a formula; FormulaData.Evaluate uses Value unless Source lets an element
 * parameter of the same Name override it.
 */
namespace MelreRel.Revit.Extentions.Common.FormulaCalculator
{
    /// <summary>
    /// One named operand of a formula.
    /// </summary>
    public class NormativeDataItem
    {
        public string Name;
        public NormativeDataItemSource Source;
        public string FileName;

        public double Value { get; set; }

        public NormativeDataItem Clone()
        {
            // A shallow copy is a full one here, since every field is a value or an immutable
            // string.
            return (NormativeDataItem)MemberwiseClone();
        }
    }
}
