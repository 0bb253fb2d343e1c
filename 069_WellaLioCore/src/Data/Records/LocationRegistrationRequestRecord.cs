/*
 * Narrows a registration request record to location requests; the Request cast succeeds because
 * the constructor accepts only a LocationRegistrationRequest and the base stores it unchanged.
 */
namespace WellaLio.Core.Data.Records
{
    public sealed class LocationRegistrationRequestRecord : RegistrationRequestRecord
    {
        #region Constructors

        public LocationRegistrationRequestRecord(LocationRegistrationRequest request, string rawRequest)
            : base(request, rawRequest)
        {
        }
        #endregion

        #region Properties

        public new LocationRegistrationRequest Request
        {
            get { return (LocationRegistrationRequest)base.Request; }
        }

        #endregion
    }
}
