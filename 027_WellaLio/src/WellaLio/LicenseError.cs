/*
 * Immutable pairing of a license verification failure message with its error code.
 */
namespace WellaLio
{
    public record LicenseError
    {
        public string Message { get; }

        public LicenseVerificationError Code { get; }

        /// <summary>
        /// Internal, so only this assembly can construct instances.
        /// </summary>
        internal LicenseError(string message, LicenseVerificationError code)
        {
            Message = message;
            Code = code;
        }
    }
}
