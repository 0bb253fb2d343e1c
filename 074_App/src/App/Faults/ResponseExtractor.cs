namespace App.Faults
{
    using System.Net;

    /// <summary>
    /// The response that came with a failed request, if any, as a garleLia service response.
    /// </summary>
    internal static class ResponseExtractor
    {
        public static IWebResponse GetResponse(WebException exception)
        {
            return exception?.Response == null ? null : new HttpWebResponseAdapter(exception.Response);
        }
    }
}
