/*
 * Root of the index entry hierarchy. It combines the Id from RepositoryModel, a memory entry type
 * fixed by each subclass, and a block range given by Address and BlocksCount.
 */
using System;

using WellaLio.Core.Data;
using WellaLio.Infrastructure.Storage.Core.Memory.Domain;

namespace WellaLio.Storage.Indexing.Domain
{
    internal abstract class Entry : RepositoryModel
    {
        #region Constructors

        protected Entry()
        {

        }

        #endregion

        #region Properties

        public abstract MemoryEntryType MemoryEntryType { get; }

        public uint Address { get; set; }

        public uint BlocksCount { get; set; }
                
        /// <summary>
        /// Address 10 with BlocksCount 3 spans blocks 10 to 12, so NextEntryAddress is 13 and
        /// LastBlockAddress is 12.
        /// </summary>
        public uint NextEntryAddress => this.Address + this.BlocksCount;

        public uint LastBlockAddress => this.Address + this.BlocksCount - 1;

        #endregion

        #region Methods

        /// <summary>
        /// Every override shown calls this first, so a null header or a wrong entry type is
        /// reported before any field check.
        /// </summary>
        public virtual void EnsureContentMatch(IWormMemoryEntryContentHeader contentHeader)
        {
            if (contentHeader == null)
                throw new ArgumentNullException(nameof(contentHeader));

            if (contentHeader.EntryType != this.MemoryEntryType)
                throw new InvalidOperationException("Entry type mismatch.");
        }

        #endregion
    }
}
