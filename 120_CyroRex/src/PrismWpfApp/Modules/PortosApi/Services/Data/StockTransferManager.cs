/*
 * Manages stock transfers by handing private delegates to the ManagerBase methods for listing,
 * saving and deleting, while each delegate calls the stock transfers API from the Portos client.
 * The base is built with notification data-store options keyed "stockTransfers". Each delegate
 * converts between StockTransfer models and DTOs at the API boundary. Validation failures on save
 * are rethrown in flattened form, and a missing record on delete yields null.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using CyroRex.Data.Querying;
using CyroRex.Portos.ApiClient.Exceptions;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.POS.Modules.Api.Services;
using CyroRex.Portos.POS.Modules.Api.Services.Data;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication;
using CyroRex.PrismWpfApp.Modules.PortosApi.Services.Notifications;
using Prism.Events;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Services.Data
{
   internal sealed class StockTransferManager : ManagerBase<StockTransfer>, IStockTransferManager
   {
      private readonly IPortosClient portosClient;

      public StockTransferManager(
          IPortosClient portosClient,
          IAuthManager authManager,
          IResourceNotificationClient notificationClient,
          IEventAggregator eventAggregator,
          ILoggerFactory loggerFactory)
          : base(CreateNotificationDataStoreOptions(), notificationClient, authManager, eventAggregator, loggerFactory)
      {
         // Rejecting null here lets every delegate call portosClient without its own check.
         this.portosClient = portosClient ?? throw new ArgumentNullException(nameof(portosClient));
      }


      /// <summary>
      /// Static, so it can be evaluated in the base constructor call before the instance exists.
      /// </summary>
      private static NotificationDataStoreOptions CreateNotificationDataStoreOptions() =>
          new("stockTransfers");


      #region Get

      public Task<IQueryResult<StockTransfer>> GetAllAsync(StockTransferQuery query, CancellationToken cancellationToken)
      {
         return GetAllAsync(query, GetAllAsyncDelegate, cancellationToken);
      }

      private async Task<QueryResult<StockTransfer>> GetAllAsyncDelegate(StockTransferQuery query, CancellationToken cancellationToken)
      {
         var apiResult = await portosClient.GetStockTransfersApi().GetAllAsync(query, cancellationToken).ConfigureAwait(false);

         // Each API item is mapped to a model, and the result is built together with the query
         // that produced it.
         return apiResult.ToQueryResult(query, i => i.ToModel());
      }

      #endregion Get


      #region Create Update

      public Task<StockTransfer> CreateOrUpdateAsync(StockTransfer stockTransfer, CancellationToken cancellationToken)
      {
         return UpdateOrCreateAsync(stockTransfer, UpdateOrCreateAsyncDelegate, cancellationToken);
      }

      private async Task<StockTransfer> UpdateOrCreateAsyncDelegate(StockTransfer model, CancellationToken cancellationToken)
      {
         if (model is null)
         {
            throw new ArgumentNullException(nameof(model));
         }

         var dto = StockTransferDto.Create(model);
         var id = model.GetId();
         var client = portosClient.GetStockTransfersApi();

         // A null, empty or whitespace id marks a new transfer and goes to CreateAsync; any other
         // id, such as "42", goes to UpdateAsync("42", ...).
         var task = string.IsNullOrWhiteSpace(id)
             ? client.CreateAsync(dto, cancellationToken)
             : client.UpdateAsync(id, dto, cancellationToken);

         try
         {
            // Awaiting inside the try lets a validation failure raised by the awaited save reach
            // the catch below.
            var resultDto = await task.ConfigureAwait(false);
            return resultDto.ToModel();
         }
         catch (ApiValidationResponseException exc)
         {
            // Throws the exception that FlattenMessage returns in place of the original validation
            // exception.
            throw exc.FlattenMessage();
         }
      }

      #endregion Create Update


      #region Delete

      public Task<StockTransfer> DeleteAsync(string id, CancellationToken cancellationToken)
      {
         return DeleteByIdAsync(id, DeleteAsyncDelegate, cancellationToken);
      }

      private async Task<StockTransfer> DeleteAsyncDelegate(string key, CancellationToken cancellationToken)
      {
         // The key is checked before the API client is fetched, so a blank key never reaches the
         // server.
         if (string.IsNullOrWhiteSpace(key))
         {
            throw new ArgumentException($"'{nameof(key)}' cannot be null or whitespace", nameof(key));
         }

         var client = portosClient.GetStockTransfersApi();

         try
         {
            var dto = await client.DeleteAsync(key, cancellationToken).ConfigureAwait(false);

            return dto.ToModel();
         }
         catch (ApiResponseException exc) when (exc.HttpResponseMessage.StatusCode == HttpStatusCode.NotFound)
         {
            // A 404 means there was no such transfer, so the caller gets null instead of an
            // exception. Other ApiResponseException statuses are not caught here and propagate.
            return null;
         }
      }

      #endregion Delete
   }
}
