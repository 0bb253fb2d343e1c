/*
 * Pairs a registration request entry with its optional response after checking that they belong
 * together. It builds the receipt or location subclass from the request's runtime class. The
 * pair's Type is taken from the request, and RegistrationRequest.Create and
 * RegistrationResponse.Create dispatch on it.
 */
using System;

using WellaLio.Core.Data;

namespace WellaLio.Storage.Indexing.Domain
{
    internal abstract class RegistrationEntryExchange
    {
        #region Constructors

        public RegistrationEntryExchange(RegistrationRequestEntry request, RegistrationResponseEntry response)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));

            // A response passed in and one already attached to the request must be the same
            // instance; the comparison is by reference.
            var reqResponse = request.Response;
            if (reqResponse != null && response != null && reqResponse != response)
                throw new ArgumentException("Response mismatch.", nameof(response));
            // When no response is passed, the request's own Response is used, so if both are null
            // the exchange has no response.
            response = response ?? reqResponse;

            if (response != null)
            {
                if (response.Type != request.Type)
                    throw new ArgumentException("Response type mismatch.");

                // Ordinal and case-insensitive: RequestUUID "AB-1" matches request UUID "ab-1",
                // and two nulls also match.
                if (!string.Equals(response.RequestUUID, request.UUID, StringComparison.OrdinalIgnoreCase))
                    throw new ArgumentException("Response UUID mismatch.");
            }

            this.Type = request.Type;
            this.Request = request;
            this.Response = response;
        }

        #endregion

        #region Methods

        public static RegistrationEntryExchange Create(RegistrationRequestEntry request, RegistrationResponseEntry response)
        {
            // Dispatches on the request's runtime class. A response of the other kind throws, a
            // null response is allowed, and a request of any other class throws
            // NotImplementedException.
            if (request is ReceiptRegistrationRequestEntry receiptRequest)
            {
                ReceiptRegistrationResponseEntry receiptResponse = null;

                if (response is ReceiptRegistrationResponseEntry)
                    receiptResponse = (ReceiptRegistrationResponseEntry)(object)response;
                else if (response != null)
                    throw new ArgumentException("Response type mismatch.", nameof(response));

                return new ReceiptRegistrationEntryExchange(receiptRequest, receiptResponse);
            }
            else
            if (request is LocationRegistrationRequestEntry locationRequest)
            {
                LocationRegistrationResponseEntry locationResponse = null;

                if (response is LocationRegistrationResponseEntry)
                    locationResponse = (LocationRegistrationResponseEntry)(object)response;
                else if (response != null)
                    throw new ArgumentException("Response type mismatch.", nameof(response));

                return new LocationRegistrationEntryExchange(locationRequest, locationResponse);
            }

            throw new NotImplementedException();
        }

        #endregion

        #region Properties

        public RegistrationType Type { get; }

        public RegistrationRequestEntry Request { get; }

        public RegistrationResponseEntry Response { get; }

        #endregion
    }
}
