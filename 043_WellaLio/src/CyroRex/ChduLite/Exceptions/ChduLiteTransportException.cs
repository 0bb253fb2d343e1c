using System;

namespace CyroRex.ChduLite.Exceptions
{
    /// <summary>
    /// Communication with the CHDU Lite device failed.
    /// </summary>
    internal class ChduLiteTransportException : Exception
    {
        public ChduLiteTransportException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
