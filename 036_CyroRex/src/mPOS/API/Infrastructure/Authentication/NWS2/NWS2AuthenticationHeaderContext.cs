/*
 * Carries the six parts of an NWS2 Authorization header. ToString and Parse both delegate to
 * NWS2AuthenticationHeaderContextSerializer, so the wire format is defined in the serializer alone
 * and writing and reading change together.
 */
namespace CyroRex.mPOS.API.Infrastructure.Authentication.NWS2
{
    public sealed class NWS2AuthenticationHeaderContext
    {
        public NWS2AuthenticationHeaderContext()
        {
        }

        public string Scheme { get; internal set; }

        public string Credential { get; internal set; }

        public string Signature { get; internal set; }

        public string SignedHeaders { get; internal set; }

        public string Nonce { get; internal set; }

        public string Timestamp { get; internal set; }

        /// <inheritdoc />
        public override string ToString()
        {
            return NWS2AuthenticationHeaderContextSerializer.Serialize(this);
        }

        public static NWS2AuthenticationHeaderContext Parse(string authHeader)
        {
            return NWS2AuthenticationHeaderContextSerializer.Deserialize(authHeader);
        }
    }
}
