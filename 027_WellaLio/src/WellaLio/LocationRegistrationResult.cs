/*
 * Registration result for locations, passing its header and warning unchanged to
 * RegistrationResult.
 */
namespace WellaLio;

public sealed class LocationRegistrationResult : RegistrationResult
{
	public LocationRegistrationResult(RegistrationResultHeader header, RegistrationResultWarning warning) :
		base(header, warning)
	{ }
}
