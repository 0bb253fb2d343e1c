/*
 * Wraps free receipt text held by the Text base class. The constructor accepts any non-null
 * string, including an empty one, as long as each character is either not a control character or
 * one of the five listed exceptions. Equality and hashing are ordinal.
 */
using System;
using System.Linq;
using WellaLio.Resources;

namespace WellaLio;

// Plain text
public sealed class ReceiptText
    : Text
{
    public ReceiptText(string text) : base(text)
    {
        Verify(text);
    }

    private static void Verify(string s)
    {
        // No parameter name is passed, so the ArgumentException carries only the message.
        if (!IsValid(s))
            throw new ArgumentException(ValidationMessages.ReceiptTextInvalid);
    }

    public static bool IsValid(string text)
    {
        // All returns true for an empty sequence, so "" is valid; there is no length limit.
        return text != null && text.All(IsValid);
    }

    public static bool IsValid(char c)
    {
        return !char.IsControl(c)
                // Except \r, \n, SUB, RS, US.
                || c == '\r'
                || c == '\n'
                || c == '\x1A'
                || c == '\x1E'
                || c == '\x1F';
    }

    public static implicit operator ReceiptText(string value)
    {
        if (value == null) return null;
        return new ReceiptText(value);
    }

    public static implicit operator string(ReceiptText text) => text?.Value;

    public override int GetHashCode()
    {
        var hash = new HashCode();
        hash.Add(Value, StringComparer.Ordinal);
        return hash.ToHashCode();
    }

    public override bool Equals(object obj) => this.Equals(obj as ReceiptText);

    public bool Equals(ReceiptText other) => Equals(this, other);

    public static bool Equals(ReceiptText x, ReceiptText y)
    {
        if (ReferenceEquals(x, y)) return true;
        return x is not null && y is not null && string.Equals(x.Value, y.Value, StringComparison.Ordinal);
    }

    internal ReceiptText Copy()
    {
        return new ReceiptText(Value);
    }
}
