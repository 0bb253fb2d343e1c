/*
 * Response for a location registration, built either from a LocationRegistrationResult or from a
 * GarleLiaError; both constructors pass straight to the base class.
 */
namespace WellaLio.Core.Data
{
    public sealed class LocationRegistrationResponse : RegistrationResponse<LocationRegistrationResult>
    {
        public LocationRegistrationResponse(LocationRegistrationResult result) : base(result) { }
        public LocationRegistrationResponse(GarleLiaError error) : base(error) { }
    }
}
