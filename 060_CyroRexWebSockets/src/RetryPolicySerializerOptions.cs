/*
 * Mutable settings that the RetryPolicySerializer constructor reads once.
 */
namespace CyroRex.WebSockets;

public class RetryPolicySerializerOptions
{
    public static readonly char DefaultIntervalSeparator = ',';

    public static readonly RetryPolicySerializationFormat DefaultRetryPolicySerializationFormat = RetryPolicySerializationFormat.Full;

    /// <summary>
    /// Null means intervals are written in TimeSpan's constant format and read with general
    /// TimeSpan parsing.
    /// </summary>
    public string? IntervalFormat { get; set; }

    public IFormatProvider? FormatProvider { get; set; }

    public char IntervalSeparator { get; set; } = DefaultIntervalSeparator;

    public RetryPolicySerializationFormat Format { get; set; } = DefaultRetryPolicySerializationFormat;
}
