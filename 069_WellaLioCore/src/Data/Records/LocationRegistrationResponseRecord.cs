/*
 * Ties a location registration response to its request and its raw text; Create derives both the
 * request marker and the typed response from one result.
 */
using System;

namespace WellaLio.Core.Data.Records
{
    public sealed class LocationRegistrationResponseRecord : RegistrationResponseRecord
    {
        #region Constructors

        public LocationRegistrationResponseRecord(DateTimeOffset createDate, RegistrationResponseRequest request, LocationRegistrationResponse response, string rawResponse)
            : base(createDate, request, response, rawResponse)
        {
        }

        #endregion

        #region Properties

        public new LocationRegistrationResponse Response
        {
            get { return (LocationRegistrationResponse)base.Response; }
        }

        #endregion

        #region Public methods

        public static LocationRegistrationResponseRecord Create(DateTimeOffset createDate, LocationRegistrationResult result, string rawResponse)
        {
            if (result == null)
                throw new ArgumentNullException(nameof(result));

            // The request UUID is read from the result's header, the same result the response is
            // built from, so the pair lines up for the base constructor's UUID check; a null
            // result throws before either is built.
            var request = RegistrationResponseRequest.Create(result);
            var response = new LocationRegistrationResponse(result);

            return new LocationRegistrationResponseRecord(createDate, request, response, rawResponse);
        }
        #endregion
    }
}
