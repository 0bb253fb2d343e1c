namespace localization;

/// <summary>
/// Messages of the exceptions the storage transports and providers throw.
/// </summary>
internal static class ExceptionMessage
{
    public const string MethodIsNotSupported = "The method is not supported.";

    public const string ReadTransportError = "Reading from the device was interrupted.";

    public const string ReadTimeoutWithoutTimeoutInfo = "The device did not answer in time.";

    /// <summary>
    /// Ends with a space so a timeout number and Millisecond can follow: this text + 500 +
    /// Millisecond reads "The device did not answer within 500 ms."
    /// </summary>
    public const string ReadTimeoutWithTimeoutInfo = "The device did not answer within ";

    public const string WriteTransportError = "Writing to the device was interrupted.";

    public const string WriteTimeoutWithoutTimeoutInfo = "The device did not accept the data in time.";

    /// <summary>
    /// Joined like the read variant: this text + 500 + Millisecond.
    /// </summary>
    public const string WriteTimeoutWithTimeoutInfo = "The device did not accept the data within ";

    public const string Millisecond = " ms.";

    public const string SystemError = "The serial port reported a system error.";
}
