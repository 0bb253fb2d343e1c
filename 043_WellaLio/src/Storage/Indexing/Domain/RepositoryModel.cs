/*
 * Root base supplying the integer Id key shared by index entries and persisted entities.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace WellaLio.Storage.Indexing.Domain
{
    internal abstract class RepositoryModel : IRepositoryModel<int>
    {
        #region Constructors

        protected RepositoryModel()
        {

        }

        /// <summary>
        /// Throws on null before copying Id; every entity copy constructor passes through here
        /// first.
        /// </summary>
        protected RepositoryModel(RepositoryModel entity)
        {
            if (entity == null)
                throw new ArgumentNullException(nameof(entity));

            this.Id = entity.Id;
        }

        #endregion

        #region Properties

        [Key]
        public int Id { get; set; }

        #endregion
    }
}
