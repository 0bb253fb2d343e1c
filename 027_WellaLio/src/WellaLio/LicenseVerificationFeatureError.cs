/*
 * Sealed LicenseError record whose internal constructor passes its message and
 * LicenseVerificationError straight to the base.
 */
namespace WellaLio
{
    public sealed record LicenseVerificationFeatureError : LicenseError
    {
        internal LicenseVerificationFeatureError(string errorMessage, LicenseVerificationError error)
            : base(errorMessage, error)
        {
        }
    }
}
