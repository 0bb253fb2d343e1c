using System.ServiceModel.Channels;

namespace WellaLioClient
{
    /// <summary>
    /// The message version of the garleLia service: SOAP 1.2 (see SoapConstants), without WS-Addressing.
    /// </summary>
    internal static class SoapVersionProvider
    {
        public static MessageVersion GetMessageVersion() => MessageVersion.Soap12;
    }
}
