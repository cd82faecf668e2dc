/*
 * A psi value subgroup holding one decimal per PsiValueRow.
 */
using System.Collections.Generic;

namespace MelreRel.Revit.Extentions.Energy.PsiValues
{
    /// <summary>
    /// Energy.Extentions
    /// </summary>
    public class PsiValueSubGroupU1 : PsiValueSubGroup
    {
        public Dictionary<PsiValueRow, decimal> Values = new Dictionary<PsiValueRow, decimal>();
    }
}
