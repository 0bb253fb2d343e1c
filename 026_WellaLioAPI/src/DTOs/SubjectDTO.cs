/*
 * Pairs an identity with its certificate info for JSON. Both are required when deserializing,
 * while the two-argument constructor stores whatever it is given, including null.
 */
using Newtonsoft.Json;

namespace WellaLio.API.DTOs
{
    public sealed class SubjectDTO
    {
        public SubjectDTO()
        {
        }

        public SubjectDTO(IdentityDTO identity, CertificateInfoDTO certificate)
        {
            Identity = identity;
            Certificate = certificate;
        }

        [JsonProperty(Required = Required.Always)]
        public IdentityDTO Identity { get; set; }

        [JsonProperty(Required = Required.Always)]
        public CertificateInfoDTO Certificate { get; set; }
    }
}
