/*
 * Wraps a payment name held by the Text base class, with the same rules as the item name: 1 to 255
 * characters, no control characters except CR and LF, and null text converting to a null
 * reference. Equality compares Value ordinally, and GetHashCode uses the string's default hash,
 * which also treats case as significant.
 */
using System;
using System.Linq;
using WellaLio.Resources;

namespace WellaLio;

public sealed class ReceiptPaymentName
    : Text, IDeepCloneable<ReceiptPaymentName>
{
    public const byte MinLength = 1;
    public const byte MaxLength = (byte)byte.MaxValue;

    public ReceiptPaymentName(string name) : base(name)
    {
        Verify(name);
    }

    /// <summary>
    /// The exception's parameter name is "s", the name of this helper's argument, not the
    /// constructor's.
    /// </summary>
    private static void Verify(string s)
    {
        if (!IsValid(s))
            throw new ArgumentException(
                ValidationMessages.ReceiptPaymentNameInvalid, nameof(s));
    }

    public static bool IsValid(string name)
    {
        return name != null
                && name.Length >= MinLength
                && name.Length <= MaxLength
                && name.All(IsValid);
    }

    public static bool IsValid(char c)
    {
        return !char.IsControl(c)
                // Except \r, \n
                || c == '\r'
                || c == '\n';
    }

    public static implicit operator ReceiptPaymentName(string name)
    {
        if (name == null) return null;
        return new ReceiptPaymentName(name);
    }

    public static implicit operator string(ReceiptPaymentName paymentName) => paymentName?.Value;

    public override int GetHashCode() => Value.GetHashCode();

    public override bool Equals(object obj) => this.Equals(obj as ReceiptPaymentName);

    public bool Equals(ReceiptPaymentName other) => Equals(this, other);

    public static bool Equals(ReceiptPaymentName x, ReceiptPaymentName y)
    {
        if (ReferenceEquals(x, y)) return true;
        if (x is null || y is null) return false;
        return string.Equals(x.Value, y.Value, StringComparison.Ordinal);
    }

    public static bool operator ==(ReceiptPaymentName x, ReceiptPaymentName y) => Equals(x, y);

    public static bool operator !=(ReceiptPaymentName x, ReceiptPaymentName y) => !Equals(x, y);

    /// <summary>
    /// Goes back through the constructor, so the copy is validated like any new name.
    /// </summary>
    public ReceiptPaymentName DeepClone()
    {
        return new ReceiptPaymentName(Value);
    }
}
