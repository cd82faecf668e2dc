using Autodesk.Revit.DB;

namespace MelreRel.ElementUtils
{
    /// <summary>
    /// Helpers for sub-transactions.
    /// </summary>
    public static class SubTransactionUtilities
    {
        /// <summary>
        /// Rolls the sub-transaction back when it has been started and is still open.
        /// </summary>
        public static void RollBack(SubTransaction subTransaction)
        {
            if (subTransaction != null && subTransaction.GetStatus() == TransactionStatus.Started)
                subTransaction.RollBack();
        }
    }
}
