/*
 * Stores users in a MongoDB collection through a generic queryable repository base, paired with
 * UserDto by the mapping provider given to the constructor. Initialize registers BSON class maps
 * for the DTO and its device entries, with UserName as the document id. Each IUserRepository
 * method then delegates to one base operation.
 */
using MongoDB.Bson.Serialization;
using CyroRex.Data.MongoDB;
using CyroRex.Data.MongoDB.Helpers;
using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Interfaces.Repositories.Queries;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Data.MongoDB.DTOs;
using CyroRex.NData;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Data.MongoDB.Repositories
{
    public sealed class UserRepository : QueryableMongoRepositoryBase<User, UserDto>, IUserRepository
    {
        public UserRepository(string connectionString, string collectionName, IQueryableTypePairMappingProvider<User, UserDto> mappingProvider) : base(connectionString, collectionName, mappingProvider)
        { }

        protected override void Initialize()
        {
            // Device entries get a class map too, since each UserDto embeds a list of them.
            BsonClassMapHelper.RegisterClassMapIfMissing<UserDeviceDto>(cm =>
            {
                cm.AutoMap();
            });

            BsonClassMapHelper.RegisterClassMapIfMissing<UserDto>(cm =>
            {
                cm.AutoMap();
                // Makes UserName the _id, which MongoDB keeps unique within a collection; lookup
                // and deletion by user name rely on this.
                cm.MapIdMember(m => m.UserName);
            });
        }

        #region IUserRepository
        public Task<User[]> GetAll(CancellationToken cancellationToken)
        {
            return this.FindAllInternalAsync(cancellationToken);
        }

        public Task<IQueryResult<User>> GetAll(UserQuery query, CancellationToken cancellationToken)
        {
            return this.FindInternalAsync(query, cancellationToken);
        }

        public Task<long> Count(CancellationToken cancellationToken)
        {
            return this.CountInternalAsync(cancellationToken);
        }

        public async Task<long> Count(UserQueryFilter filter, CancellationToken cancellationToken)
        {
            // Wraps the filter in count options and returns only the Count from the base result.
            var options = new CyroRex.NData.CountOptions<User> { Filter = filter };
            var result = await this.CountInternalAsync(options, cancellationToken);
            return result.Count;
        }

        public Task<User> GetByUserName(string userName, CancellationToken cancellationToken)
        {
            // Filters on the id field, so at most one document can match.
            return this.SingleOrDefaultInternalAsync(u => u.UserName == userName, cancellationToken);
        }

        public Task<User> Create(User user, CancellationToken cancellationToken)
        {
            return this.InsertInternalAsync(user, cancellationToken);
        }

        public Task<User> UpdateOrCreate(User user, CancellationToken cancellationToken)
        {
            return this.SaveInternalAsync(user, cancellationToken);
        }

        public Task<User> DeleteByUserName(string userName, CancellationToken cancellationToken)
        {
            // The user name is passed straight through as the id value, because Initialize mapped
            // it to _id.
            return this.DeleteByIdInternalAsync(userName, cancellationToken);
        }
        #endregion
    }
}
