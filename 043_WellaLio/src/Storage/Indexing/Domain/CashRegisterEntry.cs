/*
 * Base for dated index entries tied to a cash register. It carries CashRegisterCode and extends
 * the content header check to cover it.
 */
using System;

using WellaLio.Core.Data;
using WellaLio.Infrastructure.Storage.Core.Memory.Domain;

namespace WellaLio.Storage.Indexing.Domain
{
    internal abstract class CashRegisterEntry : DatedEntry
    {
        #region Constructors

        protected CashRegisterEntry()
        {

        }

        #endregion

        #region Properties

        public string CashRegisterCode { get; set; }

        #endregion

        #region Methods

        public override void EnsureContentMatch(IWormMemoryEntryContentHeader contentHeader)
        {
            base.EnsureContentMatch(contentHeader);

            // A null code in the header skips this check; otherwise the codes must match ordinally
            // and case-sensitively. It runs only after the base has checked type and date.
            if (contentHeader.CashRegisterCode != null && contentHeader.CashRegisterCode != this.CashRegisterCode)
                throw new InvalidOperationException("ORP Code mismatch.");
        }

        #endregion
    }
}
