/*
 * Provides Role models from the Portos roles endpoint through ManagerBase, which receives the
 * query and fetch delegates defined here. Roles are looked up by name, and that name is passed as
 * the id to the base GetByIdAsync. The class only reads roles and defines no create, update or
 * delete path.
 */
using Microsoft.Extensions.Logging;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;
using Prism.Events;

namespace CyroRex.Portos.POS.Modules.Api.Services.Data;


internal sealed class RoleManager : ManagerBase<Role>, IRoleManager
{
    private readonly IPortosClient portosClient;


    public RoleManager(IPortosClient portosClient, CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication.IAuthManager authManager, CyroRex.PrismWpfApp.Modules.PortosApi.Services.Notifications.IResourceNotificationClient notificationClient, IEventAggregator eventAggregator, ILoggerFactory loggerFactory)
        : base(CreateNotificationDataStoreOptions(), notificationClient, authManager, eventAggregator, loggerFactory)
    {
        this.portosClient = portosClient ?? throw new ArgumentNullException(nameof(portosClient));
    }


    private static NotificationDataStoreOptions CreateNotificationDataStoreOptions()
    {
        // Names the "roles" resource in the notification data store options given to the base
        // constructor.
        return new NotificationDataStoreOptions("roles");
    }


    public Task<CyroRex.Data.Querying.IQueryResult<Role>> GetAllAsync(RoleQuery query, System.Threading.CancellationToken cancellationToken)
    {
        // The base GetAllAsync gets the query together with GetAllAsyncDelegate, which performs
        // the request.
        return GetAllAsync(query, GetAllAsyncDelegate, cancellationToken);
    }

    private async Task<CyroRex.Data.Querying.QueryResult<Role>> GetAllAsyncDelegate(RoleQuery query, CancellationToken cancellationToken)
    {
        var result = await portosClient
            .GetRolesApi()
            .GetAllAsync(query, cancellationToken)
            .ConfigureAwait(false);

        // Maps each DTO in the API result with ToModel into a QueryResult tied to the query.
        return result
            .ToQueryResult(query, static i => i.ToModel());
    }


    public Task<Role> GetByNameAsync(string roleName, System.Threading.CancellationToken cancellationToken)
    {
        // The role name is used as the id key for the base lookup.
        return GetByIdAsync(roleName, GetByNameAsyncDelegate, cancellationToken);
    }

    private async Task<Role> GetByNameAsyncDelegate(string roleName, CancellationToken cancellationToken)
    {
        // A blank name is rejected before any request is made.
        if (string.IsNullOrWhiteSpace(roleName))
            throw new ArgumentException("'roleName' cannot be null or whitespace", nameof(roleName));


        var role = await portosClient
            .GetRolesApi()
            .GetAsync(roleName, cancellationToken)
            .ConfigureAwait(false);

        return role.ToModel();
    }
}
