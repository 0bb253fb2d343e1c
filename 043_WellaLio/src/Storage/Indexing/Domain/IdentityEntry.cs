/*
 * Index entry for an identity record, typed as Identity in memory, whose static equality check
 * adds the cash register code to the dated fields.
 */
using WellaLio.Infrastructure.Storage.Core.Memory.Domain;

namespace WellaLio.Storage.Indexing.Domain
{
    internal sealed class IdentityEntry : CashRegisterEntry
    {
        #region Properties

        public override MemoryEntryType MemoryEntryType => MemoryEntryType.Identity;

        #endregion

        #region Methods

        /// <summary>
        /// Same instance or two nulls give true, and one null gives false. skipIdCheck ignores only
        /// Id, and CashRegisterCode is compared ordinally and case-sensitively.
        /// </summary>
        public static bool Equals(IdentityEntry first, IdentityEntry second, bool skipIdCheck = false)
        {
            if (object.ReferenceEquals(first, second))
                return true;

            if (first == null || second == null)
                return false;

            return (skipIdCheck || first.Id == second.Id)
                && first.Address == second.Address
                && first.BlocksCount == second.BlocksCount
                && first.Date == second.Date
                && first.CashRegisterCode == second.CashRegisterCode;
        }

        #endregion
    }
}
