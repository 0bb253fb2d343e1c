/*
 * Exposes user profiles from the remote users API as `UserProfile` models, using the same
 * base-class delegate pattern as the ticket manager with the store name "users". Every public
 * query funnels into the `GetAllAsync` overload that takes a `UserProfileQuery`. The parameterless
 * overload and the active-users overload build a query, run it, and return only the items.
 */
using CyroRex.Data.Querying;
using CyroRex.NData.Extensions;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using Prism.Events;

namespace CyroRex.Portos.POS.Modules.Api.Services.Data;

internal sealed class UserManager : ManagerBase<UserProfile>, IUserManager
{
    private readonly IPortosClient portosClient;

    public UserManager(
        IPortosClient portosClient,
        CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication.IAuthManager authManager,
        CyroRex.PrismWpfApp.Modules.PortosApi.Services.Notifications.IResourceNotificationClient notificationClient,
        IEventAggregator eventAggregator,
        Microsoft.Extensions.Logging.ILoggerFactory loggerFactory
    )
        : base(CreateNotificationDataStoreOptions(), notificationClient, authManager, eventAggregator, loggerFactory)
    {
        this.portosClient = portosClient ?? throw new ArgumentNullException(nameof(portosClient));
    }

    private static NotificationDataStoreOptions CreateNotificationDataStoreOptions()
    {
        return new NotificationDataStoreOptions("users");
    }

    public async Task<IQueryResult<UserProfile>> GetAllAsync(
        UserProfileQuery query,
        CancellationToken cancellationToken
    )
    {
        return await GetAllAsync(query, GetAllAsyncDelegate, cancellationToken)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// The base `GetAllAsync` invokes this delegate. It converts each DTO with `ToModel` and keeps
    /// the original query in the result.
    /// </summary>
    private async Task<QueryResult<UserProfile>> GetAllAsyncDelegate(UserProfileQuery query, CancellationToken cancellationToken)
    {
        return (await portosClient.GetUsersApi()
               .GetAllAsync(query, cancellationToken)
               .ConfigureAwait(false))
            .ToQueryResult(query, i => i.ToModel());
    }

    public async Task<IReadOnlyList<UserProfile>> GetAllAsync(CancellationToken cancellationToken)
    {
        // A fresh query is passed with no filter set here, so its defaults decide what is fetched.
        IQueryResult<UserProfile> queryResult = await GetAllAsync(new UserProfileQuery(), cancellationToken)
            .ConfigureAwait(false);

        // Only the items are returned; any other data in the query result is dropped.
        return queryResult.Items;
    }

    public async Task<IReadOnlyList<UserProfile>> GetAllActiveAsync(CancellationToken cancellationToken)
    {
        var query = new UserProfileQuery();
        // Only profiles whose `IsActive` equals true are requested.
        query.Filter.IsActive.Equal(true);

        IQueryResult<UserProfile> queryResult = await GetAllAsync(query, cancellationToken)
            .ConfigureAwait(false);

        return queryResult.Items;
    }
}
