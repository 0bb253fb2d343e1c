/*
 * Provides Stock models from the Portos stocks endpoint through ManagerBase, handing each base
 * operation a delegate that calls the API and maps DTOs to models. Stocks can be listed, updated
 * and deleted. The save path requires an existing id and never issues a create request. Deletion
 * is keyed by a label string that is passed on as the id, and a stock missing on the server yields
 * null rather than an error.
 */
using Microsoft.Extensions.Logging;
using CyroRex.Portos.ApiClient.Exceptions;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;
using Prism.Events;
using System.Net;

namespace CyroRex.Portos.POS.Modules.Api.Services.Data;


internal sealed class StockManager : ManagerBase<Stock>, IStockManager
{
    private readonly IPortosClient portosClient;


    public StockManager(IPortosClient portosClient, CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication.IAuthManager authManager, CyroRex.PrismWpfApp.Modules.PortosApi.Services.Notifications.IResourceNotificationClient notificationClient, IEventAggregator eventAggregator, ILoggerFactory loggerFactory)
        : base(CreateNotificationDataStoreOptions(), notificationClient, authManager, eventAggregator, loggerFactory)
    {
        this.portosClient = portosClient ?? throw new ArgumentNullException(nameof(portosClient));
    }


    private static NotificationDataStoreOptions CreateNotificationDataStoreOptions()
    {
        // Names the "stocks" resource in the notification data store options given to the base
        // constructor.
        return new NotificationDataStoreOptions("stocks");
    }


    public Task<CyroRex.Data.Querying.IQueryResult<Stock>> GetAllAsync(StockQuery query, System.Threading.CancellationToken cancellationToken)
    {
        return GetAllAsync(query, GetAllAsyncDelegate, cancellationToken);
    }


    public async Task<IReadOnlyList<Stock>> GetAllAsync(System.Threading.CancellationToken cancellationToken)
    {
        var result = await GetAllAsync(new StockQuery(), GetAllAsyncDelegate, cancellationToken)
            .ConfigureAwait(false);

        // Drops the query metadata and returns only the result items, for callers that want a
        // plain list.
        return result.Items;
    }

    private async Task<CyroRex.Data.Querying.QueryResult<Stock>> GetAllAsyncDelegate(StockQuery query, CancellationToken cancellationToken)
    {
        var result = await portosClient
            .GetStocksApi()
            .GetAllAsync(query, cancellationToken)
            .ConfigureAwait(false);

        return result
            .ToQueryResult(query, static i => i.ToModel());
    }


    public Task<Stock> CreateOrUpdateAsync(Stock stock, System.Threading.CancellationToken cancellationToken)
    {
        return UpdateOrCreateAsync(stock, UpdateOrCreateAsyncDelegate, cancellationToken);
    }

    private async Task<Stock> UpdateOrCreateAsyncDelegate(Stock model, System.Threading.CancellationToken cancellationToken)
    {
        if (model is null)
            throw new ArgumentNullException(nameof(model));

        // The delegate only ever calls UpdateAsync. A model without an id is therefore rejected
        // with InvalidOperationException instead of being created, unlike the Plu save path.
        string? key = model.GetId();

        if (string.IsNullOrWhiteSpace(key))
            throw new InvalidOperationException($"The model key must not be null nor empty.");


        // The DTO and client are built only after the key check, so an invalid model causes no API
        // work.
        var dto = StockDto.Create(model);
        var client = portosClient.GetStocksApi();

        try
        {
            var stockDto = await client.UpdateAsync(key, dto, cancellationToken)
                        .ConfigureAwait(false);

            return stockDto.ToModel();
        }
        catch (ApiValidationResponseException exc)
        {
            // Validation errors from the update are rethrown as the single exception produced by
            // FlattenMessage.
            throw exc.FlattenMessage();
        }
    }


    public Task<Stock?> DeleteByNameAsync(string label, System.Threading.CancellationToken cancellationToken)
    {
        // The label is handed to DeleteByIdAsync as the id and used directly as the server key.
        return DeleteByIdAsync(label, DeleteAsyncDelegate, cancellationToken);
    }

    private async Task<Stock?> DeleteAsyncDelegate(string key, System.Threading.CancellationToken cancellationToken)
    {
        // Blank keys are rejected before any request is made.
        if (string.IsNullOrWhiteSpace(key))
            throw new ArgumentException("'key' cannot be null or whitespace", nameof(key));


        try
        {
            var client = portosClient.GetStocksApi();

            var stockDto = await client.DeleteAsync(key, cancellationToken)
                .ConfigureAwait(false);

            return stockDto.ToModel();
        }
        catch (ApiResponseException exc) when (exc.HttpResponseMessage.StatusCode == HttpStatusCode.NotFound)
        {
            // A 404 means the stock was already gone, which is reported as null. Other API errors
            // propagate to the caller.
            return default;
        }
    }
}
