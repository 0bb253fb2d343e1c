/*
 * Identity management: lists the latest identities, gets the latest identity for a cash register
 * code, gets one identity matching a SingleIdentityFilter, and adds an identity.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;

namespace WellaLio.Core.Services
{
    public interface IIdentityManager
    {
        Task<IReadOnlyList<Identity>> FindLatestIdentitiesAsync(CancellationToken cancellationToken);

        Task<Identity> GetLatestIdentityAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken);

        Task<Identity> GetSingleIdentityAsync(SingleIdentityFilter filter, CancellationToken cancellationToken);

        Task AddIdentityAsync(Identity identity, CancellationToken cancellationToken);
    }
}
