/*
 * Reads, creates, updates and deletes companies through the Portos client's companies API. The
 * public methods pass private delegates to the ManagerBase methods GetAllAsync,
 * UpdateOrCreateAsync and DeleteByIdAsync, which decide when each delegate runs. The base also
 * receives the "companies" resource name through its notification options. Each delegate converts
 * between models and DTOs: CompanyDto.Create builds outgoing payloads and ToModel maps responses
 * back to Company.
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
using CyroRex.NData.Extensions;
using Prism.Events;
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Services.Data;

internal sealed class CompanyManager : ManagerBase<Company>, ICompanyManager
{
    private readonly IPortosClient portosClient;

    public CompanyManager(
        IPortosClient portosClient,
        IAuthManager authManager,
        IResourceNotificationClient notificationClient,
        IEventAggregator eventAggregator,
        ILoggerFactory loggerFactory)
            : base(CreateNotificationDataStoreOptions(), notificationClient, authManager, eventAggregator, loggerFactory)
    {
        // The client is checked here so a missing dependency fails at construction, not on the
        // first request.
        this.portosClient = portosClient ?? throw new ArgumentNullException(nameof(portosClient));
    }

    private static NotificationDataStoreOptions CreateNotificationDataStoreOptions()
    {
        return new NotificationDataStoreOptions(resourceName: "companies");
    }

    public Task<IQueryResult<Company>> GetAllAsync(CompanyQuery query, CancellationToken cancellationToken)
    {
        return GetAllAsync(query, GetAllAsyncDelegate, cancellationToken);
    }

    public Task<IQueryResult<Company>> GetAllPartnersAsync(CancellationToken cancellationToken)
    {
        // Partners are the companies whose IsDefault flag is false. The query is built fresh on
        // every call, so no other filter, paging or sort is applied.
        var query = new CompanyQuery();
        query.Filter.IsDefault.Equal(false);
        return GetAllAsync(query, GetAllAsyncDelegate, cancellationToken);
    }

    private async Task<QueryResult<Company>> GetAllAsyncDelegate(CompanyQuery query, CancellationToken cancellationToken)
    {
        var queryResult = await portosClient.GetCompaniesApi().GetAllAsync(query, cancellationToken).ConfigureAwait(false);
        // Each returned DTO becomes a Company, and the page is wrapped together with the query
        // that produced it.
        return queryResult.ToQueryResult(query, i => i.ToModel());
    }

    public Task<Company> CreateOrUpdateAsync(Company company, CancellationToken cancellationToken)
    {
        return this.UpdateOrCreateAsync(company, UpdateOrCreateAsyncDelegate, cancellationToken);
    }

    private async Task<Company?> UpdateOrCreateAsyncDelegate(Company? model, CancellationToken cancellationToken)
    {
        if (model is null)
        {
            throw new ArgumentNullException(nameof(model));
        }

        var payload = Portos.Core.DTOs.CompanyDto.Create(model);

        // A null, empty or whitespace id marks a company that is not stored yet, so it is created;
        // any other id updates that record. For example, an id of "" goes to CreateAsync and "42"
        // goes to UpdateAsync("42", payload).
        var modelId = model.GetId();
        var api = portosClient.GetCompaniesApi();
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

    public Task<Company?> DeleteAsync(string id, CancellationToken cancellationToken)
    {
        return DeleteByIdAsync(id, DeleteAsyncDelegate, cancellationToken);
    }

    private async Task<Company?> DeleteAsyncDelegate(string key, CancellationToken cancellationToken)
    {
        // An unusable key fails here with ArgumentException before any request is sent.
        if (string.IsNullOrWhiteSpace(key))
        {
            throw new ArgumentException($"'{nameof(key)}' cannot be null or whitespace", nameof(key));
        }

        var api = portosClient.GetCompaniesApi();
        try
        {
            var dto = await api.DeleteAsync(key, cancellationToken).ConfigureAwait(false);
            return dto.ToModel();
        }
        catch (ApiResponseException ex) when (ex.HttpResponseMessage.StatusCode == HttpStatusCode.NotFound)
        {
            // A 404 means there is no company under that key, so the delete yields null instead of
            // an error. Every other API failure propagates.
            return null;
        }
    }
}
