/*
 * Base entity that adds a Date column to memory entry rows.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

using Microsoft.EntityFrameworkCore;
using WellaLio.Core.Data;

namespace WellaLio.Storage.Indexing.Domain.Entities
{
    internal abstract class DatedMemoryEntryEntity : MemoryEntryEntity, IDateQueryableModel
    {
        #region Constructors

        protected DatedMemoryEntryEntity()
        {

        }

        /// <summary>
        /// Copy constructor: the base chain checks for null and copies Id, Address and BlocksCount
        /// before Date is taken here.
        /// </summary>
        protected DatedMemoryEntryEntity(DatedMemoryEntryEntity entity)
          : base(entity)
        {
            this.Date = entity.Date;
        }

        #endregion

        #region Properties

        [Column("Date")]
        public long Date { get; set; }

        #endregion
    }
}
