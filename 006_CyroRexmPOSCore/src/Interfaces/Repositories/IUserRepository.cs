/*
 * Declares asynchronous storage operations for User records on top of the generic queryable
 * repository. It covers listing the whole set or by query, counting with or without a filter, and
 * lookup, creation, upsert and deletion keyed by user name. Every call takes a cancellation token.
 */
namespace CyroRex.mPOS.Core.Interfaces.Repositories
{
    using CyroRex.mPOS.Core.Interfaces.Repositories.Queries;
    using CyroRex.mPOS.Core.Models;
    using System.Threading;
    using System.Threading.Tasks;

    public interface IUserRepository : IQueryableRepository<User>
    {
        Task<User[]> GetAll(CancellationToken cancellationToken);

        /// <summary>
        /// The query overload returns a query result object rather than a bare array.
        /// </summary>
        Task<CyroRex.Data.Querying.IQueryResult<User>> GetAll(UserQuery query, CancellationToken cancellationToken);

        Task<long> Count(CancellationToken cancellationToken);

        Task<long> Count(UserQueryFilter filter, CancellationToken cancellationToken);

        Task<User> GetByUserName(string userName, CancellationToken cancellationToken);

        Task<User> Create(User user, CancellationToken cancellationToken);

        Task<User> UpdateOrCreate(User user, CancellationToken cancellationToken);

        Task<User> DeleteByUserName(string userName, CancellationToken cancellationToken);
    }
}
