/*
 * Adds a long Date to the base entry and makes content header checks also compare the header's
 * create date.
 */
using System;

using WellaLio.Core.Data;
using WellaLio.Infrastructure.Storage.Core.Memory.Domain;
using WellaLio.Storage.Indexing.Domain.Extensions;

namespace WellaLio.Storage.Indexing.Domain
{
    internal abstract class DatedEntry : Entry
    {
        #region Constructors

        protected DatedEntry()
        {

        }

        #endregion

        #region Properties

        public long Date { get; set; }

        #endregion

        #region Methods

        public override void EnsureContentMatch(IWormMemoryEntryContentHeader contentHeader)
        {
            base.EnsureContentMatch(contentHeader);

            // The header's CreateDate must exactly equal what GetDate returns for this entry. This
            // runs after the base null and type checks, so a wrong type is reported first.
            var createDate = this.GetDate();
            if (contentHeader.CreateDate != createDate)
                throw new InvalidOperationException("Create date mismatch.");
        }

        #endregion
    }
}
