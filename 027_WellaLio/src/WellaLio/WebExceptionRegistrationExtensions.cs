using System.Net;
using WellaLio.Core.Exceptions;

namespace WellaLio;

/// <summary>
/// Maps a web failure to the registration error it stands for: an answer with status 499 (the request refused by
/// the client's server) is a registration error, as the e-Kasa client maps it; anything else is not (null).
/// </summary>
internal static class WebExceptionRegistrationExtensions
{
    public static GarleLiaRegistrationException? ToGarleLiaRegistrationException(this WebException exception)
        => exception.Status == WebExceptionStatus.ProtocolError && exception.Response is HttpWebResponse { StatusCode: (HttpStatusCode)499 }
            ? new GarleLiaRegistrationException(exception.Message, exception)
            : null;
}
