/*
 * Checks the caller before each API key operation, hands the data work to IApiKeyStorage and,
 * after each successful write, raises a resource-changed notification under the "apiKeys" resource
 * name. Create draws client ids from IApiKeyClientIdGenerator until storage holds none with that
 * id, then builds the key through ApiKeyFactory, validates it and stores it. UpdateOrCreate reuses
 * Get and Create and so carries their checks. An existing key found by context.Id is updated in
 * place, and every other case becomes a create.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Common.Extensions;
using CyroRex.Data.Querying;
using CyroRex.mPOS.API.Infrastructure.Services;
using CyroRex.mPOS.Core;
using CyroRex.mPOS.Core.Events;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Models.Security;
using CyroRex.mPOS.Core.Services;
using CyroRex.Portos.API.Core.Models;
using CyroRex.Portos.API.Core.Models.Queries;
using CyroRex.Validation.Extensions;

namespace CyroRex.Portos.API.Services
{
    /// <summary>
    /// Every read requires an authenticated caller; create needs ApiKeyCreate, update ApiKeyUpdate and
    /// removal ApiKeyDelete.
    /// </summary>
    internal sealed class ApiKeyService : ServiceBase, IApiKeyService
    {
        private readonly IApiKeyStorage apiKeyStorage;
        private readonly IApiKeyClientIdGenerator clientIdGenerator;
        private readonly INotificationService notification;

        public ApiKeyService(IApiKeyStorage apiKeyStorage,
                             IApiKeyClientIdGenerator clientIdGenerator,
                             INotificationService notificationService)
        {
            this.apiKeyStorage = apiKeyStorage;
            this.clientIdGenerator = clientIdGenerator;
            this.notification = notificationService;
        }

        /// <summary>
        /// The read methods share one pattern: a null user throws ArgumentNullException,
        /// RequireAuthentication gates the call, and the storage task is returned without being
        /// awaited, so storage errors surface when the caller awaits it.
        /// </summary>
        public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user is null) throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return apiKeyStorage.Count(cancellationToken);
        }

        public Task<long> Count(PortosPrincipal user, ApiKeyQueryFilter filter, CancellationToken cancellationToken)
        {
            if (user is null) throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return apiKeyStorage.Count(filter, cancellationToken);
        }

        public Task<ApiKey[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user is null) throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return apiKeyStorage.GetAll(cancellationToken);
        }

        public Task<IQueryResult<ApiKey>> GetAll(PortosPrincipal user, ApiKeyQuery query, CancellationToken cancellationToken)
        {
            if (user is null) throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return apiKeyStorage.GetAll(query, cancellationToken);
        }

        /// <summary>
        /// Looks the key up by app id. When GetByAppId returns null, UpdateOrCreate treats the key
        /// as not found.
        /// </summary>
        public Task<ApiKey> Get(PortosPrincipal user, string id, CancellationToken cancellationToken)
        {
            if (user is null) throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();
            
            return apiKeyStorage.GetByAppId(id, cancellationToken);            
        }

        public async Task<ApiKey> Create(PortosPrincipal user, ApiKeyCreateUpdateContext context, CancellationToken cancellationToken)
        {
            if (context is null) throw new ArgumentNullException(nameof(context));
            if (user is null) throw new ArgumentNullException(nameof(user));

            context.ValidateAndThrow();

            user.RequireRole(Roles.ApiKeyCreate);

            // get a unique client-id
            string clientId;
            bool exists;

            // Each pass calls the generator again, which mixes in a fresh GUID and timestamp. The
            // loop ends only once GetByClientId returns null, and the cancellation token is passed
            // to each lookup.
            do
            { 
                clientId = clientIdGenerator.GenerateId(context);
                exists = await apiKeyStorage.GetByClientId(clientId, cancellationToken) != null;
            }
            while (exists);

            var apiKey = ApiKeyFactory.Create(clientId, context);

            // The factory-built key is validated again, now holding its client id, before anything
            // is written.
            apiKey.ValidateAndThrow();

            // The instance that storage returns replaces the local one, so both the notification
            // and the caller receive what storage produced.
            apiKey = await apiKeyStorage.Create(apiKey, cancellationToken);

            var apiKeyResourceInfo = ResourceInfo.Create("apiKeys", apiKey);

            await notification.RaiseResourceChangedAsync(user, ResourceChangeAction.Created, apiKeyResourceInfo, cancellationToken);

            return apiKey;
        }

        public async Task<ApiKey> UpdateOrCreate(PortosPrincipal user, ApiKeyCreateUpdateContext context, CancellationToken cancellationToken)
        {
            if (context is null) throw new ArgumentNullException(nameof(context));
            if (user is null) throw new ArgumentNullException(nameof(user));

            context.ValidateAndThrow();

            // Get runs the authentication check. A null or empty Id skips the lookup and goes
            // straight to Create, and so does an Id for which Get returns null.
            var modelId = context.Id.IsNotNullNorEmpty() ? await Get(user, context.Id, cancellationToken) : null;
            ApiKey apiKey;

            if (modelId != null)
            {
                // Updating needs ApiKeyUpdate, but falling through to Create still requires
                // ApiKeyCreate.
                user.RequireRole(Roles.ApiKeyUpdate);

                // The stored key is changed in place from the context, then revalidated before it
                // is written back.
                modelId.Update(context);

                modelId.ValidateAndThrow();

                apiKey = await apiKeyStorage.UpdateOrCreate(modelId, cancellationToken);

                var serverResourceInfo = ResourceInfo.Create("apiKeys", apiKey);

                await notification.RaiseResourceChangedAsync(user, ResourceChangeAction.Updated, serverResourceInfo, cancellationToken);
            }
            else
            {
                // Create validates the context a second time and raises a Created notification
                // rather than an Updated one.
                apiKey = await Create(user, context, cancellationToken);
            }

            return apiKey;
        }

        public async Task<ApiKey> Remove(PortosPrincipal user, string id, CancellationToken cancellationToken)
        {
            if (user is null) throw new ArgumentNullException(nameof(user));

            user.RequireRole(Roles.ApiKeyDelete);
            
            var apiKey = await apiKeyStorage.Remove(id, cancellationToken);

            // A null result from storage means nothing was removed, so no notification is raised
            // and null is returned to the caller.
            if (apiKey != null)
            {
                var apiKeyResourceInfo = ResourceInfo.Create("apiKeys", apiKey);

                await notification.RaiseResourceChangedAsync(user, ResourceChangeAction.Deleted, apiKeyResourceInfo, cancellationToken);
            }

            return apiKey;
        }
    }
}
