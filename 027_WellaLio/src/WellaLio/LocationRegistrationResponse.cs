/*
 * Carries the outcome of a location registration as either a LocationRegistrationResult or a
 * GarleLiaError, each handed to the generic base.
 */
using WellaLio.Core.Data;
namespace WellaLio;

public sealed class LocationRegistrationResponse : RegistrationResponse<LocationRegistrationResult>
{
    public LocationRegistrationResponse(LocationRegistrationResult result)
    : base(result)
    {
    }

    public LocationRegistrationResponse(GarleLiaError error)
    : base(error)
    {
    }
}
