/*
 * EF Core entity for the Identities table that mirrors IdentityEntry field by field.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

using WellaLio.Core.Data;
using WellaLio.Storage.Indexing.Domain;

namespace WellaLio.Storage.Indexing.Domain.Entities
{
    [Table("Identities")]
    internal sealed class Identity : CashRegisterDatedMemoryEntryEntity
    {
        #region Constructors

        public Identity()
        {

        }

        /// <summary>
        /// Copies Id, Address, BlocksCount, Date and CashRegisterCode; a null entry throws before
        /// any field is set. When validated, the code column accepts only 16 or 17 characters.
        /// </summary>
        public Identity(IdentityEntry entry)
        {
            if (entry == null)
                throw new ArgumentNullException(nameof(entry));

            this.Id = entry.Id;
            this.Address = entry.Address;
            this.BlocksCount = entry.BlocksCount;
            this.Date = entry.Date;
            this.CashRegisterCode = entry.CashRegisterCode;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns a new IdentityEntry with every stored field, Id included, so
        /// IdentityEntry.Equals against the source gives true without skipIdCheck.
        /// </summary>
        public IdentityEntry ToIdentityEntry()
        {
            return new IdentityEntry
            {
                Id = this.Id,
                Address = this.Address,
                BlocksCount = this.BlocksCount,
                Date = this.Date,
                CashRegisterCode = this.CashRegisterCode
            };
        }

        #endregion
    }
}
