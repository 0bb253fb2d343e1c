/*
 * Holds the outputs of one signature computation; the signer copies each field into the
 * Authorization header context, with PublicApiKey becoming Credential.
 */
namespace CyroRex.mPOS.API.Infrastructure.Authentication.NWS2
{
    internal class ComputeSignatureResult
    {
        public string Scheme { get; internal set; }

        public string PublicApiKey { get; internal set; }

        public string Signature { get; internal set; }

        public string SignedHeaderNames { get; internal set; }

        public string Nonce { get; internal set; }

        public string Timestamp { get; internal set; }
    }
}
