/*
 * A psi value subgroup holding one decimal per row and column pair, looked up by row, then by
 * column.
 */
using System.Collections.Generic;

namespace MelreRel.Revit.Extentions.Energy.PsiValues
{
    /// <summary>
    /// Energy.Extentions
    /// </summary>
    public class PsiValueSubGroupU1U2 : PsiValueSubGroup
    {
        public Dictionary<PsiValueRow, Dictionary<PsiValueColumn, decimal>> Values = new Dictionary<PsiValueRow, Dictionary<PsiValueColumn, decimal>>();
    }
}
