/*
 * Provides customer queries, lookups, creation, update and deletion by passing each public call to
 * a ManagerBase<Customer> helper together with a private delegate. That delegate sends the request
 * through the customers API taken from IPortosClient. The delegates turn Customer models into DTOs
 * with ToDto and back with ToModel, and the write paths replace API validation failures with the
 * exception from FlattenMessage. The options built before construction tie the base class to the
 * "customers" notification store. The card lookup goes through GetByIdOrNullAsync, with the card
 * serial number acting as the key.
 */
using Microsoft.Extensions.Logging;
using CyroRex.Data.Querying;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication;
using CyroRex.PrismWpfApp.Modules.PortosApi.Services.Notifications;
using CyroRex.Portos.ApiClient.Exceptions;
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using Prism.Events;
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.POS.Modules.Api.Services.Data
{
    internal class CustomerManager : ManagerBase<Customer>, ICustomerManager
    {
        /// <summary>
        /// Every delegate gets the customers API from this client; the constructor rejects null.
        /// </summary>
        private readonly IPortosClient portosClient;

        public CustomerManager(
            IPortosClient portosClient,
            IAuthManager authManager,
            IResourceNotificationClient notificationClient,
            IEventAggregator eventAggregator,
            ILoggerFactory loggerFactory)
            : base(CreateNotificationDataStoreOptions(), notificationClient, authManager, eventAggregator, loggerFactory)
        {
            this.portosClient = portosClient ?? throw new ArgumentNullException(nameof(portosClient));
        }

        /// <summary>
        /// This is static because it is evaluated as an argument to the base constructor;
        /// "customers" names the notification resource.
        /// </summary>
        private static NotificationDataStoreOptions CreateNotificationDataStoreOptions()
            => new("customers");

        /// <summary>
        /// Unlike the currency list, this returns the whole IQueryResult from the base helper
        /// rather than just its items.
        /// </summary>
        public Task<IQueryResult<Customer>> GetAllAsync(CustomerQuery query, CancellationToken cancellationToken)
            => GetAllAsync(query, GetAllAsyncDelegate, cancellationToken);

        private async Task<QueryResult<Customer>> GetAllAsyncDelegate(CustomerQuery query, CancellationToken cancellationToken)
            => (await portosClient.GetCustomersApi().GetAllAsync(query, cancellationToken).ConfigureAwait(false)).ToQueryResult(query, i => i.ToModel());

        public Task<Customer?> GetByCardSerialNumberOrNullAsync(string cardSerialNumber, CancellationToken cancellationToken)
            => GetByIdOrNullAsync(cardSerialNumber, GetByCardSerialNumberOrNullDelegate, cancellationToken);

        /// <summary>
        /// Only null or empty serial numbers are rejected; a whitespace-only value still becomes
        /// the filter value and is sent to the API.
        /// </summary>
        private async Task<Customer?> GetByCardSerialNumberOrNullDelegate(string cardSerialNumber, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(cardSerialNumber))
                throw new ArgumentException("'cardSerialNumber' cannot be null or empty.", nameof(cardSerialNumber));

            var api = portosClient.GetCustomersApi();

            CustomerQuery query = new();

            query.Filter.CardSerialNumber.Value = cardSerialNumber;

            var queryResult = await api.GetAllAsync(query, cancellationToken).ConfigureAwait(false);

            // A customer is returned only when the filtered result reports exactly one match. Zero
            // matches, or two customers sharing the card (Count 2), both give null rather than an
            // exception.
            return queryResult.Count == 1
                ? queryResult.Items[0].ToModel()
                : null;
        }

        public Task<Customer> GetByIdAsync(string id, CancellationToken cancellationToken)
            => GetByIdAsync(id, GetByIdDelegate, cancellationToken);

        /// <summary>
        /// A blank id fails with ArgumentException before the API is called.
        /// </summary>
        private async Task<Customer> GetByIdDelegate(string key, CancellationToken cancellationToken)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentException($"'{nameof(key)}' cannot be null or whitespace", nameof(key));

            var dto = await portosClient.GetCustomersApi().GetAsync(key, cancellationToken).ConfigureAwait(false);

            return dto.ToModel();
        }

        public Task<Customer> Create(Customer customer, CancellationToken cancellationToken)
            => CreateAsync(customer, CreateAsyncDelegate, cancellationToken);

        private async Task<Customer> CreateAsyncDelegate(Customer model, CancellationToken cancellationToken)
        {
            var dto = model.ToDto();

            var api = portosClient.GetCustomersApi();

            try
            {
                var modelDto = await api.CreateAsync(dto, cancellationToken).ConfigureAwait(false);

                return modelDto.ToModel();
            }
            catch (ApiValidationResponseException exception)
            {
                // The exception returned by FlattenMessage is thrown in place of the original
                // validation error.
                throw exception.FlattenMessage();
            }
        }

        public Task<Customer> CreateOrUpdateAsync(Customer customer, CancellationToken cancellationToken)
            => this.UpdateOrCreateAsync(customer, UpdateOrCreateAsyncDelegate, cancellationToken);

        /// <summary>
        /// The id decides which call is made: a null id sends a create, and any other value, even
        /// an empty string, sends an update for that id.
        /// </summary>
        private async Task<Customer> UpdateOrCreateAsyncDelegate(Customer model, CancellationToken cancellationToken)
        {
            var key = model.GetId();

            var dto = model.ToDto();

            var api = portosClient.GetCustomersApi();

            // The request is started before the try, so the catch covers only the validation
            // errors that surface when the task is awaited.
            Task<CustomerDto> modelDtoTask = key is null
                ? api.CreateAsync(dto, cancellationToken)
                : api.UpdateAsync(key, dto, cancellationToken);

            try
            {
                var modelDto = await modelDtoTask.ConfigureAwait(false);

                return modelDto.ToModel();
            }
            catch (ApiValidationResponseException exception)
            {
                // As in creation, the flattened exception replaces the validation error.
                throw exception.FlattenMessage();
            }
        }

        public Task<Customer?> DeleteByIdAsync(string id, CancellationToken cancellationToken)
            => DeleteByIdAsync(id, DeleteAsyncDelegate, cancellationToken);

        private async Task<Customer?> DeleteAsyncDelegate(string key, CancellationToken cancellationToken)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentException($"'{nameof(key)}' cannot be null or whitespace", nameof(key));

            var api = portosClient.GetCustomersApi();

            try
            {
                // Returns the removed customer as a model; a 404 response counts as already
                // deleted and yields null, while other API errors propagate.
                return (await api.DeleteAsync(key, cancellationToken).ConfigureAwait(false)).ToModel();
            }
            catch (ApiResponseException exception) when (exception.HttpResponseMessage.StatusCode == HttpStatusCode.NotFound)
            {
                return null;
            }
        }
    }
}
