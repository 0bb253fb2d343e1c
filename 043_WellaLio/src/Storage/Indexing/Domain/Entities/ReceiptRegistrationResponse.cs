/*
 * Converts a receipt registration response between three shapes: an exchange, this entity and a
 * response entry, and can link the paired request in both directions. Create builds the entity
 * from the exchange's response fields plus the cash register code from its request. CreateEntry
 * builds an entry from an entity in the same way. In both, the paired request is built with
 * includeNavigationProperties false, so request and response point at each other without the build
 * recursing back into this class.
 */
using System;

namespace WellaLio.Storage.Indexing.Domain.Entities
{
    internal sealed class ReceiptRegistrationResponse : RegistrationResponse
    {
        /// <summary>
        /// Hides the base Request and narrows it to the receipt type by a cast; a null base value
        /// reads as null.
        /// </summary>
        public new ReceiptRegistrationRequest Request
        {
            get => (ReceiptRegistrationRequest)base.Request;
            set => base.Request = value;
        }

        internal ReceiptRegistrationResponseEntry ToReceiptRegistrationResponseEntry(bool includeNavigationProperties = true)
            => CreateEntry(this, includeNavigationProperties);

        /// <summary>
        /// Callers working through the base type get a receipt-specific entry back.
        /// </summary>
        public override RegistrationResponseEntry ToRegistrationResponseEntry(bool includeNavigationProperties = true)
            => ToReceiptRegistrationResponseEntry(includeNavigationProperties);

        internal static ReceiptRegistrationResponse Create(ReceiptRegistrationEntryExchange exchange, bool includeNavigationProperties)
        {
            if (exchange is null)
            {
                throw new ArgumentNullException(nameof(exchange));
            }
            if (exchange.Response is null)
            {
                throw new ArgumentException($"{nameof(exchange.Response)} is not set.", nameof(exchange));
            }

            ReceiptRegistrationResponse response = new ReceiptRegistrationResponse
            {
                Id = exchange.Response.Id,
                Address = exchange.Response.Address,
                BlocksCount = exchange.Response.BlocksCount,
                Date = exchange.Response.Date,
                Type = exchange.Response.Type,
                RequestUUID = exchange.Response.RequestUUID,
                CashRegisterCode = exchange.Request.CashRegisterCode,
                IsProcessed = exchange.Response.IsProcessed,
                Request = null,
            };

            if (includeNavigationProperties)
            {
                // Passing false keeps the request from building a second response; the next two
                // lines then join the pair both ways.
                ReceiptRegistrationRequest request = ReceiptRegistrationRequest.Create(exchange, includeNavigationProperties: false);
                response.Request = request;
                request.Response = response;
            }
            return response;
        }

        internal static ReceiptRegistrationResponseEntry CreateEntry(ReceiptRegistrationResponse response, bool includeNavigationProperties)
        {
            if (response is null)
            {
                throw new ArgumentNullException(nameof(response));
            }

            // Unlike Create, Type and CashRegisterCode are not carried into the entry.
            ReceiptRegistrationResponseEntry responseEntry = new ReceiptRegistrationResponseEntry
            {
                Id = response.Id,
                Address = response.Address,
                BlocksCount = response.BlocksCount,
                Date = response.Date,
                RequestUUID = response.RequestUUID,
                IsProcessed = response.IsProcessed,
                Request = null,
            };

            if (includeNavigationProperties)
            {
                ReceiptRegistrationRequest request = response.Request;
                // If the request was never attached, the entry keeps Request null even when
                // navigation properties are asked for.
                if (!(request is null))
                {
                    ReceiptRegistrationRequestEntry requestEntry = ReceiptRegistrationRequest.CreateEntry(request, includeNavigationProperties: false);
                    responseEntry.Request = requestEntry;
                    requestEntry.Response = responseEntry;
                }
            }
            return responseEntry;
        }
    }
}
