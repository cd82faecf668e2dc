using System.Collections.Generic;

namespace MelreRel.Revit.Extentions.Common.FormulaCalculator
{
    /// <summary>
    /// The operands of one formula.
    /// </summary>
    public class NormativeData
    {
        public NormativeData()
        {
        }

        public List<NormativeDataItem> NormativeDataItems { get; set; } = new List<NormativeDataItem>();
    }
}
