/*
 * Serves VAT rates through the shared manager base, handing it one private delegate per operation.
 * Each delegate calls the VATs endpoint of the Portos API client and maps the returned DTOs to Vat
 * models. The base is built with the "vats" notification store options and an int-to-string id
 * converter. Public methods take a VatCategory and cast it to int for the base. The delegates then
 * narrow that key to a byte for the API.
 */
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication;
using CyroRex.PrismWpfApp.Modules.PortosApi.Services.Notifications;
using CyroRex.Portos.ApiClient;
using CyroRex.Portos.ApiClient.Exceptions;
using CyroRex.Portos.API.Core.DTOs;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.POS.Modules.Api.Extensions;
using CyroRex.Data.Querying;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using MsLogger = Microsoft.Extensions.Logging;


namespace CyroRex.Portos.POS.Modules.Api.Services.Data;

internal class VatManager : ManagerBase<Vat, int>, IVatManager
{
    private readonly IPortosClient portosClient;


    /// <summary>
    /// Throws ArgumentNullException for a null portosClient. The other dependencies are passed to
    /// the base constructor unchanged.
    /// </summary>
    public VatManager(IPortosClient portosClient, IAuthManager authManager, IResourceNotificationClient notificationClient, IEventAggregator eventAggregator, MsLogger.ILoggerFactory loggerFactory)
        : base(CreateNotificationDataStoreOptions(), notificationClient, authManager, eventAggregator, loggerFactory, IntToStringModelIdConverter.Instance)
    {
        this.portosClient = portosClient ?? throw new ArgumentNullException(nameof(portosClient));
    }


    private static NotificationDataStoreOptions CreateNotificationDataStoreOptions()
    {
        return new NotificationDataStoreOptions("vats");
    }


    /// <inheritdoc/>
    public async Task<IReadOnlyList<Vat>> GetAllAsync(VatQuery query, CancellationToken cancellationToken)
    {
        // Only the Items of the base's QueryResult are returned; the rest of the result is
        // discarded.
        var result = await GetAllAsync(query, GetAllAsyncDelegate, cancellationToken).ConfigureAwait(false);
        return result.Items;
    }

    private async Task<QueryResult<Vat>> GetAllAsyncDelegate(VatQuery query, CancellationToken cancellationToken)
    {
        var resultDto = await portosClient.GetVatsApi().GetAllAsync(query, cancellationToken).ConfigureAwait(false);
        return resultDto.ToQueryResult(query, i => i.ToModel());
    }

    /// <inheritdoc/>
    public Task<IReadOnlyList<Vat>> GetAllAsync(CancellationToken cancellationToken)
    {
        // Forwards to the query overload with a freshly constructed VatQuery, so both overloads
        // share one delegate.
        var query = new VatQuery();
        return GetAllAsync(query, cancellationToken);
    }

    /// <inheritdoc/>
    public Task<Vat> GetByCategoryAsync(VatCategory id, CancellationToken cancellationToken)
    {
        // The enum's numeric value is the key. For example, a category with underlying value 3 is
        // looked up as id 3 and sent to the API as byte 3.
        return GetByIdAsync((int)id, GetByCategoryAsyncDelegate, cancellationToken);
    }

    private async Task<Vat> GetByCategoryAsyncDelegate(int key, CancellationToken cancellationToken)
    {
        var dto = await portosClient.GetVatsApi().GetAsync((byte)key, cancellationToken).ConfigureAwait(false);
        return dto.ToModel();
    }

    /// <inheritdoc/>
    public Task<Vat> CreateOrUpdateAsync(Vat vat, CancellationToken cancellationToken)
    {
        return UpdateOrCreateAsync(vat, UpdateOrCreateAsyncDelegate, cancellationToken);
    }

    private async Task<Vat> UpdateOrCreateAsyncDelegate(Vat? model, CancellationToken cancellationToken)
    {
        // The delegate parameter is nullable, so null is rejected here before the id is read.
        if (model == null) throw new ArgumentNullException(nameof(model));

        var id = (byte)model!.GetId();
        var dto = VatDto.Create(model);
        var api = portosClient.GetVatsApi();
        try
        {
            // Only the update endpoint is called here, keyed by the model's own id.
            var resultDto = await api.UpdateAsync(id, dto, cancellationToken).ConfigureAwait(false);
            return resultDto.ToModel();
        }
        catch (ApiValidationResponseException exception)
        {
            // A validation error response is replaced by the exception FlattenMessage returns, so
            // callers see that exception instead of the original.
            throw exception.FlattenMessage();
        }
    }

    /// <inheritdoc/>
    public Task<Vat?> DeleteByCategoryAsync(VatCategory category, CancellationToken cancellationToken)
    {
        return DeleteByIdAsync((int)category, DeleteAsyncDelegate, cancellationToken);
    }

    private async Task<Vat?> DeleteAsyncDelegate(int key, CancellationToken cancellationToken)
    {
        var api = portosClient.GetVatsApi();
        try
        {
            var resultDto = await api.DeleteAsync((byte)key, cancellationToken).ConfigureAwait(false);
            return resultDto.ToModel();
        }
        catch (ApiResponseException exception) when (exception.HttpResponseMessage.StatusCode == HttpStatusCode.NotFound)
        {
            // A 404 from the delete call is reported as a null result instead of an exception.
            // Other API errors propagate.
            return null;
        }
    }
}
