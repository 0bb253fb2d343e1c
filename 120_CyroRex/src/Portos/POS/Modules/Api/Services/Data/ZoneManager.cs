/*
 * Manages zones through the shared manager base, keyed directly by zone name, so no id converter
 * is passed. Each public operation hands the base a private delegate that calls the zones endpoint
 * of the Portos API client and maps the DTO to a Zone model. Zones have a separate create path
 * alongside update-or-create. The base is bound to the "zones" notification store options.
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

internal sealed class ZoneManager : ManagerBase<Zone>, IZoneManager
{
	private readonly IPortosClient portosClient;



	/// <summary>
	/// Throws ArgumentNullException for a null portosClient; the other dependencies are passed to
	/// the base unchanged.
	/// </summary>
	public ZoneManager(IPortosClient portosClient, IAuthManager authManager, IResourceNotificationClient notificationClient, IEventAggregator eventAggregator, MsLogger.ILoggerFactory loggerFactory)
		: base(CreateNotificationDataStoreOptions(), notificationClient, authManager, eventAggregator, loggerFactory)
	{
		this.portosClient = portosClient ?? throw new ArgumentNullException(nameof(portosClient));
	}


	private static NotificationDataStoreOptions CreateNotificationDataStoreOptions()
	{
		return new NotificationDataStoreOptions("zones");
	}


	/// <inheritdoc />
	public async Task<IReadOnlyList<Zone>> GetAllAsync(CancellationToken cancellationToken)
	{
		// A new empty ZoneQuery is built on each call, and only the resulting Items are returned.
		var query = new ZoneQuery();
		var result = await GetAllAsync(query, GetAllAsyncDelegate, cancellationToken).ConfigureAwait(false);
		return result.Items;
	}

	private async Task<QueryResult<Zone>> GetAllAsyncDelegate(ZoneQuery query, CancellationToken cancellationToken)
	{
		var resultDto = await portosClient.GetZonesApi().GetAllAsync(query, cancellationToken).ConfigureAwait(false);
		return resultDto.ToQueryResult(query, i => i.ToModel());
	}

	/// <inheritdoc />
	public Task<Zone> GetByNameAsync(string zoneName, CancellationToken cancellationToken)
	{
		// The zone name is passed to the base unchanged as the id.
		return GetByIdAsync(zoneName, GetByNameAsyncDelegate, cancellationToken)!;
	}

	private async Task<Zone> GetByNameAsyncDelegate([NotNull] string key, CancellationToken cancellationToken)
	{
		// Null, empty or whitespace-only names are rejected before any request is sent. For
		// example, "  " throws ArgumentException.
		if (string.IsNullOrWhiteSpace(key))
		{
			throw new ArgumentException("'key' cannot be null or whitespace", nameof(key));
		}

		var dto = await portosClient.GetZonesApi().GetAsync(key, cancellationToken).ConfigureAwait(false);
		return dto.ToModel();
	}

	/// <inheritdoc />
	public Task<Zone> CreateAsync(Zone zone, CancellationToken cancellationToken)
	{
		return CreateAsync(zone, CreateAsyncDelegate, cancellationToken);
	}

	private async Task<Zone> CreateAsyncDelegate(Zone model, CancellationToken cancellationToken)
	{
		var dto = ZoneDto.Create(model);
		var api = portosClient.GetZonesApi();
		try
		{
			var resultDto = await api.CreateAsync(dto, cancellationToken).ConfigureAwait(false);
			return resultDto.ToModel();
		}
		catch (ApiValidationResponseException exception)
		{
			// Create validation errors are rethrown as the exception FlattenMessage returns, the
			// same handling as the update path.
			throw exception.FlattenMessage();
		}
	}

	/// <inheritdoc />
	public Task<Zone> UpdateOrCreateAsync(Zone zone, CancellationToken cancellationToken)
	{
		return UpdateOrCreateAsync(zone, UpdateOrCreateAsyncDelegate, cancellationToken);
	}

	private async Task<Zone> UpdateOrCreateAsyncDelegate(Zone? zone, CancellationToken cancellationToken)
	{
		// The nullable parameter is checked before GetId is called on it.
		if (zone == null) throw new ArgumentNullException(nameof(zone));

		// The target id is read from the zone itself rather than passed separately.
		var id = zone.GetId();
		var dto = ZoneDto.Create(zone);
		var api = portosClient.GetZonesApi();
		try
		{
			var resultDto = await api.UpdateAsync(id, dto, cancellationToken).ConfigureAwait(false);
			return resultDto.ToModel();
		}
		catch (ApiValidationResponseException exception)
		{
			throw exception.FlattenMessage();
		}
	}

	/// <inheritdoc />
	public Task<Zone?> DeleteByNameAsync(string zoneName, CancellationToken cancellationToken)
	{
		// Deletion also goes through the base with the name as id. A missing zone yields null
		// rather than an error.
		return DeleteByIdAsync(zoneName, DeleteByNameAsyncDelegate, cancellationToken)!;
	}

	private async Task<Zone?> DeleteByNameAsyncDelegate(string key, CancellationToken cancellationToken)
	{
		// This is the same whitespace guard as the lookup delegate, so an invalid name never
		// reaches the delete endpoint.
		if (string.IsNullOrWhiteSpace(key))
		{
			throw new ArgumentException("'key' cannot be null or whitespace", nameof(key));
		}

		var api = portosClient.GetZonesApi();
		try
		{
			var resultDto = await api.DeleteAsync(key, cancellationToken).ConfigureAwait(false);
			return resultDto.ToModel();
		}
		catch (ApiResponseException exception) when (exception.HttpResponseMessage.StatusCode == HttpStatusCode.NotFound)
		{
			// Only a NotFound status maps to null. For any other status the filter is false and
			// the exception propagates.
			return null;
		}
	}
}
