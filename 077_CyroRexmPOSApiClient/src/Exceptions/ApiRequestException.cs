using System;

namespace CyroRex.mPOS.ApiClient.Exceptions
{
    /// <summary>
    /// A request could not be sent (e.g. the server is out of reach); the transport's error is the inner exception.
    /// </summary>
    public class ApiRequestException : ApiException
    {
        public ApiRequestException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
