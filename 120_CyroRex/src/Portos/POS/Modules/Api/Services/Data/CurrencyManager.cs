/*
 * Handles reads and writes of currencies by passing each public call to a ManagerBase<Currency>
 * helper together with a private delegate. That delegate sends the actual request through the
 * currencies API taken from the injected IPortosClient. The delegates convert between CurrencyDto
 * and the Currency model, and the create and update paths replace API validation failures with the
 * exception that FlattenMessage returns. The options built for the base constructor tie this
 * manager to the "currencies" notification store. The domestic-currency lookup is built on the
 * filtered list query and demands a single match.
 */
using Microsoft.Extensions.Logging;
using CyroRex.Data.Querying;
using CyroRex.NData.Extensions;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication;
using CyroRex.PrismWpfApp.Modules.PortosApi.Services.Notifications;
using CyroRex.Portos.ApiClient.Exceptions;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.POS.Modules.Api.Services.Data
{
    internal class CurrencyManager : ManagerBase<Currency>, ICurrencyManager
    {
        /// <summary>
        /// Every delegate gets the currencies API from this client; the constructor rejects null so
        /// the delegates never need to check it.
        /// </summary>
        private readonly IPortosClient portosClient;

        public CurrencyManager(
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
        /// This is static because it runs before the instance exists, as an argument to the base
        /// constructor; "currencies" names the notification resource the base class works with.
        /// </summary>
        private static NotificationDataStoreOptions CreateNotificationDataStoreOptions()
            => new("currencies");

        /// <summary>
        /// Hands the query to the base helper with the remote fetch as its delegate, then returns
        /// only the Items of the resulting QueryResult.
        /// </summary>
        public async Task<IReadOnlyList<Currency>> GetAllAsync(CurrencyQuery query, CancellationToken cancellationToken)
            => (await GetAllAsync(query, GetAllAsyncDelegate, cancellationToken).ConfigureAwait(false)).Items;

        private async Task<QueryResult<Currency>> GetAllAsyncDelegate(CurrencyQuery query, CancellationToken cancellationToken)
            => (await portosClient.GetCurrenciesApi().GetAll(query, cancellationToken).ConfigureAwait(false)).ToQueryResult(query, i => i.ToModel());

        public Task<Currency> GetByLabelAsync(string label, CancellationToken cancellationToken)
            => GetByIdAsync(label, GetByLabelAsyncDelegate, cancellationToken);

        /// <summary>
        /// The label serves as the id passed to GetByIdAsync; a null or whitespace label is
        /// rejected before any request is sent.
        /// </summary>
        private async Task<Currency> GetByLabelAsyncDelegate(string label, CancellationToken cancellationToken)
        {
            if (string.IsNullOrWhiteSpace(label))
                throw new ArgumentException($"'{nameof(label)}' cannot be null or whitespace", nameof(label));

            var dto = await portosClient.GetCurrenciesApi().Get(label, cancellationToken).ConfigureAwait(false);

            return dto.ToModel();
        }

        public async Task<Currency> GetDomesticAsync(CancellationToken cancellationToken)
        {
            // Checked first so that a cancelled call fails before any query is built.
            cancellationToken.ThrowIfCancellationRequested();

            CurrencyQuery query = new();

            query.Filter.IsDomestic.Equal(true);

            IReadOnlyList<Currency> querySource = await GetAllAsync(query, cancellationToken).ConfigureAwait(false);

            // Exactly one currency must be flagged domestic: none (Count 0) or two flagged (Count
            // 2) both throw instead of picking one.
            if (querySource.Count != 1)
                throw new InvalidOperationException("Nepodarilo sa určiť peňažnú menu označenú ako domácu.");

            return querySource[0];
        }

        public Task<Currency> CreateAsync(Currency currency, CancellationToken cancellationToken)
            => CreateAsync(currency, CreateAsyncDelegate, cancellationToken);

        private async Task<Currency> CreateAsyncDelegate(Currency model, CancellationToken cancellationToken)
        {
            var dto = CurrencyDto.Create(model);

            var api = portosClient.GetCurrenciesApi();

            try
            {
                var currencyDto = await api.CreateAsync(dto, cancellationToken).ConfigureAwait(false);

                return currencyDto.ToModel();
            }
            catch (ApiValidationResponseException exception)
            {
                // The exception produced by FlattenMessage is thrown in place of the original
                // validation error.
                throw exception.FlattenMessage();
            }
        }

        public Task<Currency> CreateOrUpdateAsync(Currency currency, CancellationToken cancellationToken)
            => this.UpdateOrCreateAsync(currency, UpdateOrCreateAsyncDelegate, cancellationToken);

        /// <summary>
        /// Unlike the customer version, this path always sends an update, so the model must already
        /// carry a non-blank id; a model without one fails with InvalidOperationException instead
        /// of being created.
        /// </summary>
        private async Task<Currency> UpdateOrCreateAsyncDelegate(Currency model, CancellationToken cancellationToken)
        {
            ArgumentNullException.ThrowIfNull(model);

            string key = model.GetId();

            if (string.IsNullOrWhiteSpace(key))
                throw new InvalidOperationException("The model key must not be null nor empty.");

            CurrencyDto dto = CurrencyDto.Create(model);

            var api = portosClient.GetCurrenciesApi();

            try
            {
                var modelDto = await api.UpdateAsync(key, dto, cancellationToken).ConfigureAwait(false);

                return modelDto.ToModel();
            }
            catch (ApiValidationResponseException exception)
            {
                throw exception.FlattenMessage();
            }
        }

        public Task<Currency?> DeleteAsync(string label, CancellationToken cancellationToken)
            => DeleteByIdAsync(label, DeleteAsyncDelegate, cancellationToken);

        private async Task<Currency?> DeleteAsyncDelegate(string key, CancellationToken cancellationToken)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentException($"'{nameof(key)}' cannot be null or whitespace", nameof(key));

            var api = portosClient.GetCurrenciesApi();

            try
            {
                // Returns the removed currency as a model; a 404 is treated as already deleted and
                // yields null, while any other ApiResponseException propagates.
                return (await api.Delete(key, cancellationToken).ConfigureAwait(false)).ToModel();
            }
            catch (ApiResponseException exception) when (exception.HttpResponseMessage.StatusCode == System.Net.HttpStatusCode.NotFound)
            {
                return null;
            }
        }
    }
}
