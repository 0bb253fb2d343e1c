/*
 * LicenseError record whose internal constructor passes message and LicenseVerificationError to
 * the base; unlike the feature error, it isn't sealed.
 */
namespace WellaLio
{
    public record LicenseVerificationStorageError : LicenseError
    {
        internal LicenseVerificationStorageError(string errorMessage, LicenseVerificationError error)
            : base(errorMessage, error)
        {
        }
    }
}
