/*
 * Reads, creates, updates and deletes stock-takings through the Portos client's stock-takings API.
 * The shared ManagerBase workflow does the orchestration: each public method hands a private
 * delegate to GetAllAsync, UpdateOrCreateAsync or DeleteByIdAsync. Each delegate maps between
 * StockTaking models and DTOs, creating the record when it has no id and updating it otherwise. A
 * missing record on delete comes back as null rather than as an exception.
 */
using Microsoft.Extensions.Logging;
using CyroRex.Portos.ApiClient;
using CyroRex.Portos.ApiClient.Exceptions;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.POS.Modules.Api.Services;
using CyroRex.Portos.POS.Modules.Api.Services.Data;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication;
using CyroRex.PrismWpfApp.Modules.PortosApi.Services.Notifications;
using CyroRex.Data.Querying;
using Prism.Events;
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Services.Data;

internal sealed class StockTakingManager : ManagerBase<StockTaking>, IStockTakingManager
{
    private readonly IPortosClient portosClient;

    public StockTakingManager(
        IPortosClient portosClient,
        IAuthManager authManager,
        IResourceNotificationClient notificationClient,
        IEventAggregator eventAggregator,
        ILoggerFactory loggerFactory)
            : base(CreateNotificationDataStoreOptions(), notificationClient, authManager, eventAggregator, loggerFactory)
    {
        // The client is required, so construction fails at once when it is absent.
        this.portosClient = portosClient ?? throw new ArgumentNullException(nameof(portosClient));
    }

    /// <summary>
    /// The base is given the "stockTakings" resource name, the one the back-end's stock-taking
    /// change notifications carry.
    /// </summary>
    private static NotificationDataStoreOptions CreateNotificationDataStoreOptions()
    {
        return new NotificationDataStoreOptions(resourceName: "stockTakings");
    }

    public Task<IQueryResult<StockTaking>> GetAllAsync(StockTakingQuery query, CancellationToken cancellationToken)
    {
        // The query is passed to the base unchanged; the base decides when GetAllAsyncDelegate is
        // called.
        return GetAllAsync(query, GetAllAsyncDelegate, cancellationToken);
    }

    private async Task<QueryResult<StockTaking>> GetAllAsyncDelegate(StockTakingQuery query, CancellationToken cancellationToken)
    {
        var queryResult = await portosClient.GetStockTakingsApi().GetAllAsync(query, cancellationToken).ConfigureAwait(false);
        // Each returned DTO is converted to a StockTaking, and the result keeps the original query
        // alongside the items.
        return queryResult.ToQueryResult(query, i => i.ToModel());
    }

    public Task<StockTaking> CreateOrUpdateAsync(StockTaking stockTaking, CancellationToken cancellationToken)
    {
        return this.UpdateOrCreateAsync(stockTaking, UpdateOrCreateAsyncDelegate, cancellationToken);
    }

    private async Task<StockTaking?> UpdateOrCreateAsyncDelegate(StockTaking? model, CancellationToken cancellationToken)
    {
        if (model is null)
        {
            throw new ArgumentNullException(nameof(model));
        }

        var payload = Portos.Core.DTOs.StockTakingDto.Create(model);

        // The id decides which endpoint is used. Null, empty or whitespace means a new
        // stock-taking, so CreateAsync is called; otherwise UpdateAsync is called with that id.
        // For example, "" creates a record and "7" updates record "7".
        var modelId = model.GetId();
        var api = portosClient.GetStockTakingsApi();
        var requestTask = string.IsNullOrWhiteSpace(modelId)
            ? api.CreateAsync(payload, cancellationToken)
            : api.UpdateAsync(modelId, payload, cancellationToken);

        try
        {
            var responseDto = await requestTask.ConfigureAwait(false);
            return responseDto.ToModel();
        }
        catch (ApiValidationResponseException ex)
        {
            throw ex.FlattenMessage();
        }
    }

    public Task<StockTaking?> DeleteAsync(string id, CancellationToken cancellationToken)
    {
        return DeleteByIdAsync(id, DeleteAsyncDelegate, cancellationToken);
    }

    private async Task<StockTaking?> DeleteAsyncDelegate(string key, CancellationToken cancellationToken)
    {
        // The key is validated before the API call, so a blank id never reaches the server.
        if (string.IsNullOrWhiteSpace(key))
        {
            throw new ArgumentException($"'{nameof(key)}' cannot be null or whitespace", nameof(key));
        }

        var api = portosClient.GetStockTakingsApi();
        try
        {
            var dto = await api.DeleteAsync(key, cancellationToken).ConfigureAwait(false);
            return dto.ToModel();
        }
        catch (ApiResponseException ex) when (ex.HttpResponseMessage.StatusCode == HttpStatusCode.NotFound)
        {
            // A NotFound response is treated as "nothing to delete" and returns null. Any other
            // status still throws ApiResponseException.
            return null;
        }
    }
}
