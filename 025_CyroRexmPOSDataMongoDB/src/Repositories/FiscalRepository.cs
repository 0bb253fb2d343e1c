/*
 * Stores fiscal records in a MongoDB collection through the shared queryable repository base, with
 * Name mapped as the document id. Queries, counts, saves and deletes delegate to base helpers.
 * GetAllActive and the name lookups pass lambda predicates, and delete by name depends on Name
 * being the id.
 */
using MongoDB.Driver;

using CyroRex.mPOS.Core;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.Data.Querying;
using CyroRex.NData;
using CyroRex.Data.MongoDB;
using CyroRex.Data.MongoDB.Helpers;

using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Data.MongoDB.Repositories
{
    /// <summary>
    /// Represents a fiscals repository implemented with MongoDB.
    /// </summary>
    public sealed class FiscalRepository : QueryableMongoRepositoryBase<Fiscal, FiscalDto>, IFiscalRepository
    {
        public FiscalRepository(string connectionString, string collectionName, IQueryableTypePairMappingProvider<Fiscal, FiscalDto> mappingProvider)
            : base(connectionString, collectionName, mappingProvider)
        {
        }

        #region Initialization

        protected override void Initialize()
        {
            BsonClassMapHelper.RegisterClassMapIfMissing<FiscalDto>(cm =>
            {
                cm.AutoMap();

                // Name is stored as _id, which makes fiscal names unique and requires them to be
                // set before insert.
                cm.SetIdMember(cm.GetMemberMap(x => x.Name));
            });
        }

        #endregion

        #region IFiscalRepository

        public Task<Fiscal[]> GetAll(CancellationToken cancellationToken)
        {
            return this.FindAllInternalAsync(cancellationToken);
        }

        public Task<IQueryResult<Fiscal>> GetAll(FiscalQuery query, CancellationToken cancellationToken)
        {
            return this.FindInternalAsync(query, cancellationToken);
        }

        public Task<Fiscal[]> GetAllActive(CancellationToken cancellationToken)
        {
            // Only documents whose IsActive equals true are returned.
            return this.FindInternalAsync(f => (f.IsActive == true), cancellationToken);
        }

        public Task<long> Count(CancellationToken cancellationToken)
        {
            return this.CountInternalAsync(cancellationToken);
        }

        /// <summary>
        /// The typed filter is wrapped in count options, and only the count is taken from the base
        /// result.
        /// </summary>
        public async Task<long> Count(FiscalQueryFilter filter, CancellationToken cancellationToken)
        {
            var options = new CyroRex.NData.CountOptions<Fiscal>()
            {
                Filter = filter
            };

            var result = await this.CountInternalAsync(options, cancellationToken);

            return result.Count;
        }

        public Task<Fiscal> GetByName(string name, CancellationToken cancellationToken)
        {
            // SingleOrDefault fits here because Name is the id, so no more than one fiscal can
            // match and null is returned when none does.
            return this.SingleOrDefaultInternalAsync(f => (f.Name == name), cancellationToken);
        }

        public Task<bool> ExistsByName(string name, CancellationToken cancellationToken)
        {
            return this.AnyInternalAsync(f => (f.Name == name), cancellationToken);
        }

        public Task<Fiscal> Create(Fiscal fiscal, CancellationToken cancellationToken)
        {
            return this.InsertInternalAsync(fiscal, cancellationToken);
        }

        public Task<Fiscal> UpdateOrCreate(Fiscal fiscal, CancellationToken cancellationToken)
        {
            return this.SaveInternalAsync(fiscal, cancellationToken);
        }

        public Task<Fiscal> DeleteByName(string name, CancellationToken cancellationToken)
        {
            // The name is passed as the id, which matches the id mapping set up in Initialize.
            return this.DeleteByIdInternalAsync(name, cancellationToken);
        }

        #endregion
    }
}
