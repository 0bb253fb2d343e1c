using System;

namespace Cryptography.Mac.Operations;

/// <summary>
/// A text value (a log directory or a security log property) that the MAC session writes to the secure element.
/// </summary>
internal sealed class ByteBlock
{
    public ByteBlock(string value)
    {
        Value = value ?? throw new ArgumentNullException(nameof(value));
    }

    public string Value { get; }
}
