namespace VatRates;

/// <summary>
/// Messages and names of the signing certificate.
/// </summary>
internal static class Resources
{
    internal const string CertificateWithoutPasswordCouldNotBeOpened = "The certificate container could not be opened without a password.";

    internal const string TheContainerDoesNotStoreAValidPrivateKey = "The container does not store a valid private key.";

    internal const string UnrecognizedCertificateType = "The certificate type is not recognized.";

    /// <summary>
    /// The name the distinguished name strings give the organizationIdentifier attribute (OID 2.5.4.97).
    /// </summary>
    internal const string OIDValue = "organizationIdentifier";
}
