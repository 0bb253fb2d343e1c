/*
 * EF Core entity for the Certificates table that mirrors CertificateEntry field by field.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

using Microsoft.EntityFrameworkCore;
using WellaLio.Core.Data;

namespace WellaLio.Storage.Indexing.Domain.Entities
{
    [Table("Certificates")]
    internal sealed class Certificate : CashRegisterDatedMemoryEntryEntity
    {
        #region Constructors

        public Certificate()
        {

        }

        /// <summary>
        /// Copies the five fields CertificateEntry.Equals compares; a null entry throws first. When
        /// validated, the copied CashRegisterCode must be 16 or 17 characters.
        /// </summary>
        public Certificate(CertificateEntry entry)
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
        /// Returns a fresh CertificateEntry carrying the same Id, so CertificateEntry.Equals
        /// against the source entry gives true without skipIdCheck.
        /// </summary>
        public CertificateEntry ToCertificateEntry()
        {
            return new CertificateEntry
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
