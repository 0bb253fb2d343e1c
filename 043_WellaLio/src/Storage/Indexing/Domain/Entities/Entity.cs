/*
 * Root of the persisted entity hierarchy, joining RepositoryModel's Id key with the queryable
 * model interface.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

using Microsoft.EntityFrameworkCore;

using WellaLio.Core.Data;

namespace WellaLio.Storage.Indexing.Domain.Entities
{
    internal abstract class Entity : RepositoryModel, IQueryableModel
    {
        #region Constructors

        protected Entity()
        {

        }

        /// <summary>
        /// Only forwards to RepositoryModel's copy constructor, which throws on null and copies Id.
        /// </summary>
        protected Entity(DatedMemoryEntryEntity entity)
          : base(entity)
        {

        }

        #endregion
    }
}
