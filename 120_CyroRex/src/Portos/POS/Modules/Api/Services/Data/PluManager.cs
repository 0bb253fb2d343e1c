/*
 * Serves Plu models from the Portos API through ManagerBase, handing each base operation a
 * delegate that calls the plus endpoint and maps DTOs to models. Besides lookup by server id, an
 * item can be found by a PluId made of code and stock name. A private PluIdMap remembers which
 * server id belongs to each PluId, so a repeated lookup can be answered from the base cache.
 * ApplyPatchToCache keeps that map in step with each patch before the base applies it. A lookup
 * whose id is mapped but no longer cached drops the mapping and falls back to a filtered server
 * query.
 */
using Microsoft.Extensions.Logging;
using CyroRex.Collections.Extensions;
using CyroRex.NData.Extensions;
using CyroRex.Portos.ApiClient.Exceptions;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Events;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;
using CyroRex.Reflection.Extensions;
using Prism.Events;
using System.Net;

namespace CyroRex.Portos.POS.Modules.Api.Services.Data;


internal class PluManager : ManagerBase<Plu>, IPluManager
{
    /// <summary>
    /// Links server ids to PluId values. It starts empty, only ApplyPatchToCache adds entries, and
    /// entries are removed by ApplyPatchToCache and GetAsyncOrDefault.
    /// </summary>
    private readonly PluIdMap pluIdMap;
    private readonly IPortosClient portosClient;


    public PluManager(IPortosClient portosClient, CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication.IAuthManager authManager, CyroRex.PrismWpfApp.Modules.PortosApi.Services.Notifications.IResourceNotificationClient notificationClient, IEventAggregator eventAggregator, ILoggerFactory loggerFactory)
        : base(CreateNotificationDataStoreOptions(), notificationClient, authManager, eventAggregator, loggerFactory)
    {
        this.portosClient = portosClient ?? throw new ArgumentNullException(nameof(portosClient));

        pluIdMap = new PluIdMap();
    }


    private static NotificationDataStoreOptions CreateNotificationDataStoreOptions()
    {
        // The name "plus" identifies the resource in the notification data store options given to
        // the base constructor.
        return new NotificationDataStoreOptions("plus");
    }


    public Task<CyroRex.Data.Querying.IQueryResult<Plu>> GetAllAsync(System.Threading.CancellationToken cancellationToken)
    {
        // Uses a new PluQuery with no filter set.
        return GetAllAsync(new PluQuery(), GetAllAsyncDelegate, cancellationToken);
    }

    public Task<CyroRex.Data.Querying.IQueryResult<Plu>> GetAllAsync(PluQuery query, System.Threading.CancellationToken cancellationToken)
    {
        return GetAllAsync(query, GetAllAsyncDelegate, cancellationToken);
    }

    private async Task<CyroRex.Data.Querying.QueryResult<Plu>> GetAllAsyncDelegate(PluQuery query, System.Threading.CancellationToken cancellationToken)
    {
        var result = await portosClient
            .GetPlusApi()
            .GetAllAsync(query, cancellationToken)
            .ConfigureAwait(false);

        // Converts the API result into a QueryResult for this query, mapping each item with
        // ToModel.
        return result
            .ToQueryResult(query, static i => i.ToModel());
    }


    public Task<Plu> GetAsync(string id, System.Threading.CancellationToken cancellationToken)
    {
        // The base GetByIdAsync receives the string id together with GetAsyncDelegate, which
        // performs the server fetch.
        return GetByIdAsync(id, GetAsyncDelegate, cancellationToken);
    }

    private async Task<Plu> GetAsyncDelegate(string key, System.Threading.CancellationToken cancellationToken)
    {
        // Blank keys are rejected before any request is made.
        if (string.IsNullOrWhiteSpace(key))
            throw new ArgumentException("'key' cannot be null or whitespace.", nameof(key));


        var plu = await portosClient
            .GetPlusApi()
            .Get(key, cancellationToken)
            .ConfigureAwait(false);

        return plu.ToModel();
    }


    public async Task<Plu?> GetAsyncOrDefault(PluId pluId, System.Threading.CancellationToken cancellationToken)
    {
        // Cancellation is checked up front because the cache path below returns without awaiting
        // anything that would observe the token.
        cancellationToken.ThrowIfCancellationRequested();

        if (pluIdMap.TryGetId(pluId, out string? id))
        {
            // A known mapping plus a cached model answers without a request. The deep clone keeps
            // callers from altering the cached instance.
            if (Cache.Model.TryGet(id, out var cachedPlu))
                return cachedPlu.DeepClone();

            // The id is still mapped but no longer cached, so the stale mapping is dropped and the
            // lookup continues with a server query.
            pluIdMap.UnMap(id);
        }


        // Filters on both parts of the PluId, so code 1001 in stock "Main" matches only that code
        // within that stock.
        var query = new PluQuery();
        query.Filter.Code.Equal(pluId.Code);
        query.Filter.StockName.Equal(pluId.StockName);


        var result = await GetAllAsync(query, cancellationToken).ConfigureAwait(false);
        // No match yields null, and GetAsync turns that into an exception.
        if (result.Count == 0)
            return default;

        // A code and stock name are expected to identify one item, so several matches throw
        // instead of picking one.
        if (result.Count > 1)
            throw new InvalidOperationException($"Bol nájdený viac ako jeden tovar s číslom {pluId.Code} v sklade {pluId.StockName}.");


        var plu = result.Items[0];
        // Hands the fetched item to the base class as an Updated change before returning a copy of
        // it.
        OnDataChanged(ResourceChangeAction.Updated, plu);

        return plu.DeepClone();
    }

    public async Task<Plu> GetAsync(PluId pluId, System.Threading.CancellationToken cancellationToken)
    {
        // Runs the same lookup as GetAsyncOrDefault, but absence throws InvalidOperationException
        // with a message naming the code and stock.
        var plu = await GetAsyncOrDefault(pluId, cancellationToken).ConfigureAwait(false);
        if (plu is null)
            throw new InvalidOperationException($"Tovar s číslom {pluId.Code} nebol nájdený v sklade {pluId.StockName}.");

        return plu;
    }


    public Task<Plu> CreateOrUpdateAsync(Plu plu, System.Threading.CancellationToken cancellationToken)
    {
        return UpdateOrCreateAsync(plu, UpdateOrCreateAsyncDelegate, cancellationToken);
    }


    private async Task<Plu> UpdateOrCreateAsyncDelegate(Plu model, System.Threading.CancellationToken cancellationToken)
    {
        if (model is null)
            throw new ArgumentNullException(nameof(model));


        var dto = PluDto.Create(model);
        string? key = model.GetId();
        var client = portosClient.GetPlusApi();
        // A blank id means the item does not exist on the server yet, so it is created; any other
        // id updates that item. The request is started here but awaited inside the try, so its
        // validation errors are caught.
        var requestTask = string.IsNullOrWhiteSpace(key)
            ? client.CreateAsync(dto, cancellationToken)
            : client.UpdateAsync(key, dto, cancellationToken);

        try
        {
            var pluDto = await requestTask
                .ConfigureAwait(false);

            return pluDto.ToModel();
        }
        catch (ApiValidationResponseException exc)
        {
            // Validation failures are rethrown as the single exception that FlattenMessage
            // returns, in place of the API exception.
            throw exc.FlattenMessage();
        }
    }




    public Task<Plu?> DeleteAsync(string id, System.Threading.CancellationToken cancellationToken)
    {
        return DeleteByIdAsync(id, DeleteAsyncDelegate, cancellationToken);
    }


    private async Task<Plu?> DeleteAsyncDelegate(string key, System.Threading.CancellationToken cancellationToken)
    {
        if (string.IsNullOrWhiteSpace(key))
            throw new ArgumentException("'key' cannot be null or whitespace", nameof(key));


        try
        {
            var client = portosClient.GetPlusApi();

            var pluDto = await client
                .DeleteAsync(key, cancellationToken)
                .ConfigureAwait(false);

            return pluDto.ToModel();
        }
        catch (ApiResponseException exc) when (exc.HttpResponseMessage.StatusCode == HttpStatusCode.NotFound)
        {
            // A 404 means there was nothing to delete, which is reported as null. Other API errors
            // propagate.
            return default;
        }
    }


    /// <summary>
    /// Updates the id map before the base applies the patch. Added and Updated overwrite the entry
    /// for each item's Id with a PluId built from that item, Removed drops the entry, and a null
    /// list is skipped. A blank Id makes Map or UnMap throw, so the base never sees that patch.
    /// </summary>
    protected override bool ApplyPatchToCache(CollectionPatch<Plu> collectionPatch)
    {
        collectionPatch.Added?.ForEach((i) =>
            pluIdMap.Map(i.Id, PluId.Create(i)));

        collectionPatch.Updated?.ForEach((i) =>
            pluIdMap.Map(i.Id, PluId.Create(i)));

        collectionPatch.Removed?.ForEach((i) =>
            pluIdMap.UnMap(i.Id));


        return base.ApplyPatchToCache(collectionPatch);
    }




    /// <summary>
    /// A dictionary keyed by server id with PluId values. Every access locks the dictionary itself,
    /// so lookups and changes never interleave.
    /// </summary>
    private sealed class PluIdMap
    {
        private readonly IDictionary<string, PluId> map;


        public PluIdMap()
        {
            map = new Dictionary<string, PluId>(); 
        }


        /// <param name="pluId"></param>
        /// <param name="id"></param>
        /// <returns><c>True</c> If the item is indexed and <paramref name="id"/> is available, otherwise <c>false</c>.</returns>
        public bool TryGetId(PluId pluId, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out string? id)
        {
            // Lookup is by value, so it scans every entry and compares with PluId's == operator.
            // If several ids share one PluId, the first one enumerated wins.
            var pair = default(KeyValuePair<string, PluId>?);
            lock (map)
                pair = map.FirstOrDefault(i => i.Value == pluId);

            if (!pair.EqualsDefaultValue())
            {
                id = pair!.Value.Key;
                return true;
            }


            id = default;
            return false;
        }
        public void Map(string id, PluId pluId)
        {
            // Rejecting blank ids keeps every key a real server id. An existing entry for the id
            // is overwritten.
            if (string.IsNullOrWhiteSpace(id))
                throw new ArgumentException("'id' cannot be null or whitespace.", nameof(id));

            lock (map)
                map[id] = pluId;
        }
        public void UnMap(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
                throw new ArgumentException("'id' cannot be null or whitespace.", nameof(id));

            lock (map)
                map.Remove(id);
        }
        public void Clear()
        {
            lock (map)
                map.Clear();
        }
    }
}
