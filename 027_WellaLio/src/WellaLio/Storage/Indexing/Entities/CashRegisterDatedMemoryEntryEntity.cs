/*
 * Adds the cash register code, stored in the ORP column, to dated memory-entry rows, and copies it
 * from a cash register entry or from another row of this kind along with the base date, address
 * and block fields.
 */
#nullable enable
using Storage;
using CashRegister;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using WellaLio.Storage.Indexing.Domain.Entities;

namespace WellaLio.Storage.Indexing.Entities
{
    internal abstract class CashRegisterDatedMemoryEntryEntity : DatedMemoryEntryEntity, ICashRegisterCodeQueryableModel
    {
        /// <summary>
        /// Validation requires the code and allows only 16 or 17 characters.
        /// </summary>
        [Column("ORP")]
        [Required]
        [StringLength(17, MinimumLength = 16)]
        public string CashRegisterCode { get; set; }

        protected CashRegisterDatedMemoryEntryEntity()
        {
        }

        protected CashRegisterDatedMemoryEntryEntity(CashRegisterEntry entry) : base(entry)
        {
            CashRegisterCode = entry.CashRegisterCode;
        }

        protected CashRegisterDatedMemoryEntryEntity(CashRegisterDatedMemoryEntryEntity entity) : base(entity)
        {
            CashRegisterCode = entity.CashRegisterCode;
        }
    }
}
