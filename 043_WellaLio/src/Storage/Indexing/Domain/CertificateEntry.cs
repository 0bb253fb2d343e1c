/*
 * Index entry for a certificate record, typed as Certificate in memory, with a static equality
 * check that also compares the cash register code.
 */
using WellaLio.Infrastructure.Storage.Core.Memory.Domain;

namespace WellaLio.Storage.Indexing.Domain
{
    internal sealed class CertificateEntry : CashRegisterEntry
    {
        #region Properties

        public override MemoryEntryType MemoryEntryType => MemoryEntryType.Certificate;

        #endregion

        #region Methods

        /// <summary>
        /// Same instance or two nulls give true, and one null gives false. skipIdCheck drops only
        /// the Id comparison, while CashRegisterCode is compared ordinally and case-sensitively
        /// along with the dated fields.
        /// </summary>
        public static bool Equals(CertificateEntry first, CertificateEntry second, bool skipIdCheck = false)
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
