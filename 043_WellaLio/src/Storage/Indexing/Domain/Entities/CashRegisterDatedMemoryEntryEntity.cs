/*
 * Base entity for dated rows owned by a cash register, storing the code in the ORP column.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

using Microsoft.EntityFrameworkCore;
using WellaLio.Core.Data;

namespace WellaLio.Storage.Indexing.Domain.Entities
{
    internal abstract class CashRegisterDatedMemoryEntryEntity : DatedMemoryEntryEntity, ICashRegisterCodeQueryableModel
    {
        #region Properties

        /// <summary>
        /// When validated, only codes of 16 or 17 characters pass, and null is rejected.
        /// </summary>
        [Column("ORP")]
        [Required]
        [StringLength(17, MinimumLength = 16)]
        public string CashRegisterCode { get; set; }

        #endregion
    }
}
