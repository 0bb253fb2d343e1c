/*
 * Stores roles in a MongoDB collection keyed by role name and exposes listing, querying, counting,
 * lookup, insert, upsert and delete through IRoleRepository. Every public call passes straight to
 * a QueryableMongoRepositoryBase helper. Predicates and filters are written against the Role model
 * and converted through the mapping provider given to the constructor. Initialize makes Name the
 * document id, which ties GetByName, ExistsByName and DeleteByName to the same key.
 */
using System;
using CyroRex.Data.MongoDB;
using CyroRex.Data.MongoDB.Helpers;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.Data.Querying;
using System.Threading;
using System.Threading.Tasks;
using MongoDB.Bson.Serialization;
using CyroRex.NData;

namespace CyroRex.mPOS.Data.MongoDB.Repositories
{
    public sealed class RoleRepository : QueryableMongoRepositoryBase<Role, RoleDto>,
                                        IRoleRepository
    {
        #region Constructors

        public RoleRepository(string connectionString,
                               string collectionName,
                               IQueryableTypePairMappingProvider<Role, RoleDto> mappingProvider)
          : base(connectionString,
              collectionName,
              mappingProvider)
        {
        }

        #endregion

        #region Overrides

        /// <summary>
        /// AutoMap maps RoleDto by convention, then SetIdMember stores Name as _id, so no two
        /// stored roles can share a name.
        /// </summary>
        protected override void Initialize()
        {
            BsonClassMapHelper.RegisterClassMapIfMissing<RoleDto>(cm => {
                                                                          cm.AutoMap();
                                                                          cm.SetIdMember(cm.GetMemberMap(c => c.Name));
                                                              });
        }

        #endregion

        #region IRoleRepository

        public Task<Role[]> GetAll(CancellationToken cancellationToken)
        {
            return FindAllInternalAsync(cancellationToken);
        }

        public Task<IQueryResult<Role>> GetAll(RoleQuery query, CancellationToken cancellationToken)
        {
            return FindInternalAsync(query, cancellationToken);
        }

        public Task<long> Count(CancellationToken cancellationToken)
        {
            return CountInternalAsync(cancellationToken);
        }

        /// <summary>
        /// Wraps the filter in CountOptions for the base count call and returns only the Count from
        /// the result.
        /// </summary>
        public async Task<long> Count(RoleQueryFilter filter, CancellationToken cancellationToken)
        {
            CyroRex.NData.CountOptions<Role> countOpts = new CyroRex.NData.CountOptions<Role>
            {
                Filter = filter
            };
            ICountResult result = await CountInternalAsync(countOpts,
                                                            cancellationToken);
            return result.Count;
        }

        /// <summary>
        /// Name is the _id, so this predicate can match at most one stored role.
        /// </summary>
        public Task<Role> GetByName(string name, CancellationToken cancellationToken)
        {
            return SingleOrDefaultInternalAsync(m => m.Name == name, cancellationToken);
        }

        public Task<bool> ExistsByName(string name, CancellationToken cancellationToken)
        {
            return AnyInternalAsync(m => m.Name == name,
                                     cancellationToken);
        }

        public Task<Role> Create(Role role, CancellationToken cancellationToken)
        {
            return InsertInternalAsync(role,
                                        cancellationToken);
        }

        public Task<Role> UpdateOrCreate(Role role, CancellationToken cancellationToken)
        {
            return SaveInternalAsync(role,
                                      cancellationToken);
        }

        /// <summary>
        /// Since Name is the document id, the name is passed as the id to remove that role.
        /// </summary>
        public Task<Role> DeleteByName(string name, CancellationToken cancellationToken)
        {
            return DeleteByIdInternalAsync(name, cancellationToken);
        }

        #endregion
    }
}
