using System;

namespace CyroRex.mPOS.ApiClient.Exceptions
{
    /// <summary>
    /// Base of the errors the API client raises.
    /// </summary>
    public class ApiException : Exception
    {
        public ApiException(string message) : base(message)
        {
        }

        public ApiException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
