/*
 * A request to register a cash register location. CreateRegistrationRequest turns it into a
 * LocationRegistrationRequest with a fresh header, after checking that the identity belongs to the
 * same cash register.
 */
using System;

namespace WellaLio.Core.Data
{
    public sealed class RegisterLocationRequest : RegisterRequest
    {
        public RegisterLocationRequest(CashRegisterLocation location)
            : this(null, location)
        {
        }

        public RegisterLocationRequest(ID externalId, CashRegisterLocation location)
            : base(externalId, location)
        {
        }

        public new CashRegisterLocation Data => (CashRegisterLocation)base.Data;

        public LocationRegistrationRequest CreateRegistrationRequest(SWID swId, Guid id, DateTimeOffset now, Identity identity)
        {
            if (swId == null) throw new ArgumentNullException(App.Text.StringTable.GetString040());
            if (identity == null) throw new ArgumentNullException(App.Text.StringTable.GetString018());

            // The identity's organization unit must have the location's cash register code; if the
            // codes differ, the call throws InvalidOperationException.
            if (identity.OrganizationUnit.CashRegisterCode != Data.CashRegisterCode)
            {
                throw new InvalidOperationException(App.Text.StringTable.GetString284());
            }

            // A new Guid is made on each call for the header. The id parameter becomes the
            // request's own id, so two calls with the same id still get different header ids.
            var regId = Guid.NewGuid();

            var regHeader = new LocationRegistrationRequestHeader(now, swId, regId);
            // The same now value is used both as the header date and inside the location data.
            var regData = new LocationRegistrationRequestLocation(now, identity.DIC, Data.CashRegisterCode, Data.Location);

            var regRequest = new LocationRegistrationRequest(id, ExternalId, regHeader, regData);

            return regRequest;
        }
    }
}
