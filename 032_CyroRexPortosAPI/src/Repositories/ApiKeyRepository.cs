/*
 * Implements IApiKeyStorage over a MongoDB collection. ApiKey models are stored as ApiKeyDto
 * documents, and every public method forwards to the base class's internal query, count, insert,
 * save and delete helpers. Initialize sets up the BSON mapping for ApiKeyDto, and Configure adds a
 * unique index on ClientId so client ids cannot repeat.
 */
using System;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Driver;
using CyroRex.Data.MongoDB;
using CyroRex.Data.MongoDB.Helpers;
using CyroRex.Data.Querying;
using CyroRex.NData;
using CyroRex.mPOS.API.Infrastructure.Services;
using CyroRex.Portos.API.Core.DTOs;
using CyroRex.Portos.API.Core.Models;
using CyroRex.Portos.API.Core.Models.Queries;

namespace CyroRex.Portos.API.Repositories
{
	public sealed class ApiKeyRepository : QueryableMongoRepositoryBase<ApiKey, ApiKeyDto>, IApiKeyStorage
	{
		public ApiKeyRepository(string connectionString,
								string collectionName,
								IQueryableTypePairMappingProvider<ApiKey, ApiKeyDto> mappingProvider)
			: base(connectionString, collectionName, mappingProvider)
		{

		}


		protected override void Initialize()
		{
			// The mapping is registered only if ApiKeyDto has none yet, so repeated initialization
			// does not register it twice.
			BsonClassMapHelper.RegisterClassMapIfMissing<ApiKeyDto>(cm =>
			{
				cm.AutoMap();

				// When the id is null or empty on insert, a new ObjectId is generated and stored
				// as its string form.
				cm.IdMemberMap.SetIdGenerator(StringObjectIdGenerator.Instance);
				cm.MapMember(c => c.ClientId);
				cm.MapMember(c => c.ClientSecret);
			});
		}

		protected override void Configure(IMongoCollection<ApiKeyDto> collection)
		{
			// Base configuration runs first, and the ClientId index is added after it.
			base.Configure(collection);

			// Add index on `ApiKeyDto.ClientId` property.
			var index = new IndexKeysDefinitionBuilder<ApiKeyDto>()
				.Ascending(m => m.ClientId);

			// Unique makes a second key with an existing ClientId fail with a duplicate-key error.
			// Because the index is not sparse, documents without a ClientId are indexed as null,
			// and only one such document can exist.
			var options = new CreateIndexOptions { Unique = true, Sparse = false };
			Collection.Indexes.CreateOne(index, options);
		}


		public Task<long> Count(CancellationToken cancellationToken) 
			=> CountInternalAsync(cancellationToken);

		public async Task<long> Count(ApiKeyQueryFilter filter, CancellationToken cancellationToken)
		{
			// Fully qualified to tell this CountOptions apart from the Core.Models.Queries
			// CountOptions imported above. The filter is passed through unchanged.
			var countOpts = new NData.CountOptions<ApiKey>() { Filter = filter };

			var result = await CountInternalAsync(countOpts, cancellationToken);
			return result.Count;
		}

		public System.Collections.Generic.IEnumerable<ApiKey> GetAll()
			=> FindAllInternal();

		public Task<ApiKey[]> GetAll(CancellationToken cancellationToken)
			=> FindAllInternalAsync(cancellationToken);

		public Task<IQueryResult<ApiKey>> GetAll(ApiKeyQuery query,
												 CancellationToken cancellationToken)
			=> FindInternalAsync(query, cancellationToken);

		/// <summary>
		/// The app id is used as the document id.
		/// </summary>
		public Task<ApiKey> GetByAppId(string appId, CancellationToken cancellationToken)
			=> FindByIdInternalAsync(appId, cancellationToken);

		/// <summary>
		/// Given the unique ClientId index, at most one key can match.
		/// </summary>
		public Task<ApiKey> GetByClientId(string clientId, CancellationToken cancellationToken)
			=> FirstOrDefaultInternalAsync(m => m.ClientId == clientId, cancellationToken);


		public Task<ApiKey> Remove(string id, CancellationToken cancellationToken)
			=> DeleteByIdInternalAsync(id, cancellationToken);

		public Task<ApiKey> Create(ApiKey apiKey, CancellationToken cancellationToken)
			=> InsertInternalAsync(apiKey, cancellationToken);

		public Task<ApiKey> UpdateOrCreate(ApiKey apiKey, CancellationToken cancellationToken)
			=> SaveInternalAsync(apiKey, cancellationToken);
	}
}
