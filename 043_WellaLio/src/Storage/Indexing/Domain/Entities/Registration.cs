/*
 * Base entity for registration rows, adding the RegistrationType stored in the Type column to the
 * cash register columns.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

using Microsoft.EntityFrameworkCore;

using WellaLio.Core.Data;

namespace WellaLio.Storage.Indexing.Domain.Entities
{
    internal abstract class Registration : CashRegisterDatedMemoryEntryEntity, ICashRegisterCodeQueryableModel
    {
        #region Properties

        [Column("Type")]
        public RegistrationType Type { get; set; }

        #endregion
    }
}
