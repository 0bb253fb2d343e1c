/*
 * Base entity storing where an entry sits in memory, as a start Address and a BlocksCount, plus
 * two computed addresses that are not mapped to columns.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

using Microsoft.EntityFrameworkCore;
using WellaLio.Core.Data;

namespace WellaLio.Storage.Indexing.Domain.Entities
{
    internal abstract class MemoryEntryEntity : Entity, IMemoryQueryableModel
    {
        #region Constructors

        protected MemoryEntryEntity()
        {

        }

        protected MemoryEntryEntity(DatedMemoryEntryEntity entity)
          : base(entity)
        {
            // Reached only after the base constructor has already thrown for a null entity, so
            // entity is non-null here.
            this.Address = entity.Address;
            this.BlocksCount = entity.BlocksCount;
        }

        #endregion

        #region Properties

        [Column("Address")]
        public uint Address { get; set; }

        [Column("BlocksCount")]
        public uint BlocksCount { get; set; }

        /// <summary>
        /// Address 10 with BlocksCount 3 gives NextEntryAddress 13 and LastBlockAddress 12; both
        /// are NotMapped, so neither becomes a column.
        /// </summary>
        [NotMapped]
        public uint NextEntryAddress => this.Address + this.BlocksCount;

        [NotMapped]
        public uint LastBlockAddress => this.Address + this.BlocksCount - 1;

        #endregion
    }
}
