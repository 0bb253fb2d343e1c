/*
 * Declares asynchronous storage for users over IQueryableRepository<User>, with UserQuery and
 * UserQueryFilter taken from the Repositories.Queries namespace rather than Models.Queries.
 * Besides listing, counting, create, update-or-create and delete, it keeps lookups of virtual and
 * non-virtual users separate.
 */
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Interfaces.Repositories.Queries;
using CyroRex.Portos.Core.Models;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Core.Interfaces.Repositories
{
    public interface IUserRepository : IQueryableRepository<User>
    {
        new Task<User[]> GetAll(CancellationToken cancellationToken);
        Task<IQueryResult<User>> GetAll(UserQuery query, CancellationToken cancellationToken);

        Task<long> Count(CancellationToken cancellationToken);
        Task<long> Count(UserQueryFilter filter, CancellationToken cancellationToken);

        Task<User?> FindByUserName(string userName, CancellationToken cancellationToken);
        Task<User?> FindNonVirtualByUserName(string userName, CancellationToken cancellationToken);
        /// <summary>
        /// Unlike the other finders, the virtual lookup also takes a moduleName. Every finder, Get
        /// and Delete return User?, so null must be handled.
        /// </summary>
        Task<User?> FindVirtualByUserName(string userName, string moduleName, CancellationToken cancellationToken);
        Task<User?> FindNonVirtual(string id, CancellationToken cancellationToken);
        Task<User?> Get(string id, CancellationToken cancellationToken);

        new Task<User> Create(User user, CancellationToken cancellationToken);

        Task<User> UpdateOrCreate(User user, CancellationToken cancellationToken);
        Task<User?> Delete(string id, CancellationToken cancellationToken);
    }
}
