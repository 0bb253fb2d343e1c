/*
 * Result of a location registration that adds nothing beyond passing its header and warning to
 * RegistrationResult.
 */
namespace WellaLio.Core.Data
{
    public sealed class LocationRegistrationResult : RegistrationResult
    {
        public LocationRegistrationResult(RegistrationResultHeader header, RegistrationResultWarning warning)
            : base(header, warning)
        {
        }
    }
}
