/*
 * A snapshot of a sent location registration request, holding its id, external id, request date,
 * sending count and location data, as kept in a RegisterLocationResult.
 */
using System;

namespace WellaLio.Core.Data
{
    public sealed class RegisterLocationResultRequest : RegisterResultRequest
    {
        public RegisterLocationResultRequest(Guid id, ID externalId, DateTimeOffset date, uint sendingCount, LocationRegistrationRequestLocation data)
            : base(id, externalId, date, sendingCount, data)
        {
        }

        public new LocationRegistrationRequestLocation Data => (LocationRegistrationRequestLocation)base.Data;

        /// <summary>
        /// Only RequestDate and SendingCount are taken from the request's header, and the rest of
        /// the header is not kept. The location data is passed along as the same object.
        /// </summary>
        internal static RegisterLocationResultRequest CreateFromRegistrationRequest(LocationRegistrationRequest request)
        {
            if (request == null) throw new ArgumentNullException(App.Text.StringTable.GetString015());

            var result = new RegisterLocationResultRequest(request.Id, request.ExternalId, request.Header.RequestDate, request.Header.SendingCount, request.Data);

            return result;
        }
    }
}
