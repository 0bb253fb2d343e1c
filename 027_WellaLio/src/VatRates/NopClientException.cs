using System;

namespace VatRates;

/// <summary>
/// The NOP server or its message broker refused or failed a request.
/// </summary>
internal class NopClientException : Exception
{
    public NopClientException(string message) : base(message)
    { }

    public NopClientException(string message, Exception innerException) : base(message, innerException)
    { }
}

/// <summary>
/// The NOP server or its message broker could not be reached.
/// </summary>
internal class NopClientNetworkException : NopClientException
{
    public NopClientNetworkException(string message) : base(message)
    { }

    public NopClientNetworkException(string message, Exception innerException) : base(message, innerException)
    { }
}
