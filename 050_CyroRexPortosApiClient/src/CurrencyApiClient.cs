/*
 * Exposes currency list, get, create, update and delete calls over the currencies routes. Each
 * call checks its arguments, builds a relative URL with ApiUrlHelper, and sends an authorized
 * request through the shared IPortosApiClient. It returns the unwrapped typed data. GetAll, Get
 * and Delete return tasks although they lack the Async suffix, so callers still need to await
 * them. Id-based calls go through GetCurrencyUrl, which rejects whitespace ids.
 */
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.ApiClient.Helpers;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Models.Queries;

namespace CyroRex.Portos.ApiClient
{
    public sealed class CurrencyApiClient
    {
        /// <summary>
        /// Request factory shared by all calls; the constructor rejects null.
        /// </summary>
        private readonly IPortosApiClient api;

        // Constructors

        internal CurrencyApiClient(IPortosApiClient api)
        {
            this.api = api ?? throw new ArgumentNullException(nameof(api));
        }

        // Methods

        public Task<QueryResultDto<CurrencyDto>> GetAll(CancellationToken cancellationToken) => GetAll(new CurrencyQuery(), cancellationToken);

        /// <summary>
        /// A null query throws; the token-only overload passes a new default CurrencyQuery, and the
        /// query values end up in the collection URL.
        /// </summary>
        public Task<QueryResultDto<CurrencyDto>> GetAll(CurrencyQuery query, CancellationToken cancellationToken)
        {
            if (query == null)
                throw new ArgumentNullException(nameof(query));


            var uri = ApiUrlHelper.GetResourcesUrl("api/v2/currencies", query);

            return this.api
                .CreateGetRequest(uri)
                .SetAuthorize(true)
                .SendAsync<QueryResultDto<CurrencyDto>>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        public Task<CurrencyDto> Get(string id, CancellationToken cancellationToken)
        {
            // Null, "" and whitespace all throw ArgumentException here, so GetCurrencyUrl's own
            // check never fails for this path.
            if (string.IsNullOrWhiteSpace(id))
                throw new ArgumentException($"'{nameof(id)}' cannot be null or whitespace", nameof(id));


            var uri = GetCurrencyUrl(id);

            return this.api
                .CreateGetRequest(uri)
                .SetAuthorize(true)
                .SendAsync<CurrencyDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        public Task<CurrencyDto> CreateAsync(CurrencyDto currency, CancellationToken cancellationToken)
        {
            if (currency is null)
                throw new ArgumentNullException(nameof(currency));


            // POST to the collection route; returns the currency as sent back by the server.
            return this.api
                .CreatePostRequest("api/v2/currencies", currency)
                .SetAuthorize(true)
                .SendAsync<CurrencyDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        public Task<CurrencyDto> UpdateAsync(string id, CurrencyDto currency, CancellationToken cancellationToken)
        {
            // Only null and "" throw ArgumentNullException here; "  " reaches GetCurrencyUrl and
            // throws ArgumentException instead.
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException(nameof(id));


            var uri = GetCurrencyUrl(id);

            // PUT to the item URL with the currency as given.
            return this.api
                .CreatePutRequest(uri, currency)
                .SetAuthorize(true)
                .SendAsync<CurrencyDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        public Task<CurrencyDto> Delete(string id, CancellationToken cancellationToken)
        {
            // Same two-stage check as UpdateAsync: "" gives ArgumentNullException and "  " gives
            // ArgumentException.
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException(nameof(id));


            var uri = GetCurrencyUrl(id);

            // DELETE expects a currency in the response body.
            return this.api
                .CreateDeleteRequest(uri)
                .SetAuthorize(true)
                .SendAsync<CurrencyDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        private static string GetCurrencyUrl(string id)
        {
            // Guards every id-based call against whitespace ids before the route is filled.
            if (string.IsNullOrWhiteSpace(id))
                throw new ArgumentException($"'{nameof(id)}' cannot be null or whitespace", nameof(id));

            return ApiUrlHelper.GetResourceUrl("api/v2/currencies/{id}", id);
        }
    }
}
