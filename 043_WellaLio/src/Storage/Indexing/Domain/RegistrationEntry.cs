/*
 * Base for registration request and response entries. It adds an abstract RegistrationType and
 * checks the entry type against the header again after the dated checks.
 */
using System;

using WellaLio.Core.Data;
using WellaLio.Infrastructure.Storage.Core.Memory.Domain;

namespace WellaLio.Storage.Indexing.Domain
{
    internal abstract class RegistrationEntry : DatedEntry
    {
        #region Constructors

        protected RegistrationEntry()
        {

        }

        #endregion

        #region Properties

        /// <summary>
        /// Fixed by each subclass; RegistrationEntryExchange requires a request and its response to
        /// share it.
        /// </summary>
        public abstract RegistrationType Type { get; }

        #endregion

        #region Methods

        public override void EnsureContentMatch(IWormMemoryEntryContentHeader contentHeader)
        {
            base.EnsureContentMatch(contentHeader);

            if (contentHeader.EntryType != this.MemoryEntryType)
                throw new InvalidOperationException("Entry type mismatch.");
        }

        #endregion
    }
}
