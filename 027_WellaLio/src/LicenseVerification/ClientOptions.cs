using System;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace LicenseVerification;

/// <summary>
/// Settings of the licence API client: the service address and how the server's certificate is
/// checked.
/// </summary>
internal sealed class ClientOptions
{
    public Uri? Url { get; init; }

    public bool CheckCertificateRevocationList { get; init; }

    public Func<HttpRequestMessage, X509Certificate2?, X509Chain?, SslPolicyErrors, bool>? ServerCertificateValidationCallback { get; init; }
}
