/*
 * Stores VAT entries in a MongoDB collection through the generic queryable repository base, paired
 * with VatDto by the mapping provider given to the constructor. Initialize makes the Category
 * member the document id. Each IVatRepository method delegates to one base operation, and the byte
 * category number serves as the key for lookup, existence checks and deletion.
 */
using MongoDB.Bson.Serialization;
using CyroRex.Data.MongoDB;
using CyroRex.Data.MongoDB.Helpers;
using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.NData;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Data.MongoDB.Repositories
{
    public sealed class VatRepository : QueryableMongoRepositoryBase<Vat, VatDto>, IVatRepository
    {
        public VatRepository(string connectionString, string collectionName, IQueryableTypePairMappingProvider<Vat, VatDto> mappingProvider) : base(connectionString, collectionName, mappingProvider)
        { }

        protected override void Initialize()
        {
            BsonClassMapHelper.RegisterClassMapIfMissing<VatDto>(cm =>
            {
                cm.AutoMap();
                // Category becomes _id, which MongoDB keeps unique within a collection, so each
                // category number has at most one VAT document.
                cm.SetIdMember(cm.GetMemberMap(c => c.Category));
            });
        }

        #region IVatRepository
        public Task<Vat[]> GetAll(CancellationToken cancellationToken)
        {
            return this.FindAllInternalAsync(cancellationToken);
        }

        public Task<IQueryResult<Vat>> GetAll(VatQuery query, CancellationToken cancellationToken)
        {
            return this.FindInternalAsync(query, cancellationToken);
        }
        
        public Task<long> Count(CancellationToken cancellationToken)
        {
            return this.CountInternalAsync(cancellationToken);
        }

        public async Task<long> Count(VatQueryFilter filter, CancellationToken cancellationToken)
        {
            // Wraps the filter in count options and returns only the Count from the base result.
            var options = new CyroRex.NData.CountOptions<Vat> { Filter = filter };
            var result = await this.CountInternalAsync(options, cancellationToken);
            return result.Count;
        }

        public Task<Vat> GetByCategory(byte number, CancellationToken cancellationToken)
        {
            // Matches on the id field, so at most one entry can be found; ExistsByCategory uses
            // the same predicate.
            return this.SingleOrDefaultInternalAsync(m => m.Category.Equals(number), cancellationToken);
        }

        public Task<bool> ExistsByCategory(byte number, CancellationToken cancellationToken)
        {
            return this.AnyInternalAsync(m => m.Category.Equals(number), cancellationToken);
        }

        public Task<Vat> Create(Vat vat, CancellationToken cancellationToken)
        {
            return this.InsertInternalAsync(vat, cancellationToken);
        }

        public Task<Vat> UpdateOrCreate(Vat vat, CancellationToken cancellationToken)
        {
            return this.SaveInternalAsync(vat, cancellationToken);
        }

        public Task<Vat> DeleteByCategory(byte number, CancellationToken cancellationToken)
        {
            // The byte is passed directly as the id value, which fits the Category id mapping set
            // in Initialize.
            return this.DeleteByIdInternalAsync(number, cancellationToken);
        }
        #endregion
    }
}
