/*
 * Abstract base for registration rows that adds a Type column to the cash-register-coded dated
 * memory fields; the location rows and the receipt request row set Type in their constructors.
 */
#nullable enable
using Exchange;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using WellaLio.Core.Data;
using WellaLio.Storage.Indexing.Domain.Entities;

namespace WellaLio.Storage.Indexing.Entities
{
    internal abstract class Registration : CashRegisterDatedMemoryEntryEntity, ICashRegisterCodeQueryableModel
    {
        [Column("Type")]
        public RegistrationType Type { get; set; }

        protected Registration()
        {
        }
    }
}
