/*
 * Wraps a receipt number as a uint that must be at least 1, with implicit conversions to and from
 * uint. Equality, ordering and the relational operators all work on the stored number. The
 * formatting and IConvertible members forward to uint's own implementations, so their results and
 * exceptions are those of uint.
 */
using System;
using JetBrains.Annotations;
using VatRates;

namespace WellaLio;

/// <summary>
/// Číslo pokladničného dokladu v rozsahu 1 až 4 294 967 295.
/// </summary>
public readonly struct ParagonNumber : IEquatable<ParagonNumber>, IComparable<ParagonNumber>, IFormattable, IConvertible
{
    /// <summary>
    /// The valid range covers every uint except 0, because MaxValue equals uint.MaxValue,
    /// 4,294,967,295.
    /// </summary>
    public const uint MinValue = 1;

    public const uint MaxValue = 4_294_967_295;


    /// <summary>
    /// Holds 1 or more when built through a constructor or the conversion, while
    /// default(ParagonNumber) skips both and holds 0.
    /// </summary>
    private readonly uint _value;


    public ParagonNumber(ParagonNumber number) : this(number._value)
    {
    }

    public ParagonNumber(uint value)
    {
        // With the upper bound at uint.MaxValue, only 0 reaches this throw. For example, new
        // ParagonNumber(0) raises ArgumentOutOfRangeException, while 1 and 4,294,967,295 are
        // accepted.
        if (IsValid(value) is false)
        {
            throw new ArgumentOutOfRangeException(nameof(value));
        }

        _value = value;
    }


    [JetBrains.Annotations.Pure]
    public static bool IsValid(uint value) => value is >= MinValue and <= MaxValue;



    [JetBrains.Annotations.Pure]
    public static implicit operator ParagonNumber(uint value) => new(value);


    [JetBrains.Annotations.Pure]
    public static implicit operator uint(ParagonNumber number) => number._value;


    [JetBrains.Annotations.Pure]
    public override int GetHashCode() => _value.GetHashCode();


    [JetBrains.Annotations.Pure]
    [ContractAnnotation("obj:null => false")]
    public override bool Equals(object obj) => obj is ParagonNumber other && Equals(other);

    [JetBrains.Annotations.Pure]
    public bool Equals(ParagonNumber other) => Equals(this, other);

    [JetBrains.Annotations.Pure]
    public static bool Equals(ParagonNumber x, ParagonNumber y) => x._value == y._value;


    [JetBrains.Annotations.Pure]
    public static bool operator ==(ParagonNumber x, ParagonNumber y) => Equals(x, y);


    [JetBrains.Annotations.Pure]
    public static bool operator !=(ParagonNumber x, ParagonNumber y) => !Equals(x, y);



    /// <summary>
    /// Compares numerically, so 9 sorts before 10, unlike a comparison of their text forms.
    /// </summary>
    [JetBrains.Annotations.Pure]
    public int CompareTo(ParagonNumber other) => _value.CompareTo(other._value);





    [JetBrains.Annotations.Pure]
    [return: System.Diagnostics.CodeAnalysis.NotNull]
    public string ToString(string format)
    {
        return InvariantFormatExtensions.ToInvariantString(_value, format);
    }

    [JetBrains.Annotations.Pure]
    [return: System.Diagnostics.CodeAnalysis.NotNull]
    public string ToString(string format, IFormatProvider provider)
    {
        // Formats with the given provider, whereas the other ToString overloads go through
        // InvariantFormatExtensions.
        return _value.ToString(format, provider);
    }


    [JetBrains.Annotations.Pure]
    [return: System.Diagnostics.CodeAnalysis.NotNull]
    public override string ToString()
    {
        return InvariantFormatExtensions.ToInvariantString(_value);
    }


    [JetBrains.Annotations.Pure]
    public TypeCode GetTypeCode()
    {
        return _value.GetTypeCode();
    }

    [JetBrains.Annotations.Pure]
    public bool ToBoolean(IFormatProvider provider)
    {
        // Any nonzero value converts to true, so every number built through the constructor gives
        // true.
        return ((IConvertible)_value).ToBoolean(provider);
    }

    [JetBrains.Annotations.Pure]
    public byte ToByte(IFormatProvider provider)
    {
        // This and the other narrowing conversions throw OverflowException when the number does
        // not fit. Those are ToSByte, ToInt16, ToUInt16, ToChar and ToInt32; for example, 300
        // fails as a byte and 3,000,000,000 fails as an int.
        return ((IConvertible)_value).ToByte(provider);
    }

    [JetBrains.Annotations.Pure]
    public char ToChar(IFormatProvider provider)
    {
        return ((IConvertible)_value).ToChar(provider);
    }

    [JetBrains.Annotations.Pure]
    public DateTime ToDateTime(IFormatProvider provider)
    {
        // uint has no DateTime conversion, so this throws InvalidCastException for any value.
        return ((IConvertible)_value).ToDateTime(provider);
    }

    [JetBrains.Annotations.Pure]
    public decimal ToDecimal(IFormatProvider provider)
    {
        return ((IConvertible)_value).ToDecimal(provider);
    }

    [JetBrains.Annotations.Pure]
    public double ToDouble(IFormatProvider provider)
    {
        return ((IConvertible)_value).ToDouble(provider);
    }

    [JetBrains.Annotations.Pure]
    public short ToInt16(IFormatProvider provider)
    {
        return ((IConvertible)_value).ToInt16(provider);
    }

    [JetBrains.Annotations.Pure]
    public int ToInt32(IFormatProvider provider)
    {
        return ((IConvertible)_value).ToInt32(provider);
    }

    [JetBrains.Annotations.Pure]
    public long ToInt64(IFormatProvider provider)
    {
        // Int64, UInt64, Decimal and Double hold every uint exactly. Single may round large
        // values, for example 4,294,967,295 becomes 4,294,967,296.
        return ((IConvertible)_value).ToInt64(provider);
    }

    [JetBrains.Annotations.Pure]
    public sbyte ToSByte(IFormatProvider provider)
    {
        return ((IConvertible)_value).ToSByte(provider);
    }

    [JetBrains.Annotations.Pure]
    public float ToSingle(IFormatProvider provider)
    {
        return ((IConvertible)_value).ToSingle(provider);
    }

    [JetBrains.Annotations.Pure]
    public string ToString(IFormatProvider provider)
    {
        return ((IConvertible)_value).ToString(provider);
    }

    [JetBrains.Annotations.Pure]
    public object ToType(Type conversionType, IFormatProvider provider)
    {
        // Delegates to uint's ToType, which throws for target types it cannot convert to.
        return ((IConvertible)_value).ToType(conversionType, provider);
    }

    [JetBrains.Annotations.Pure]
    public ushort ToUInt16(IFormatProvider provider)
    {
        return ((IConvertible)_value).ToUInt16(provider);
    }

    [JetBrains.Annotations.Pure]
    public uint ToUInt32(IFormatProvider provider)
    {
        return ((IConvertible)_value).ToUInt32(provider);
    }

    [JetBrains.Annotations.Pure]
    public ulong ToUInt64(IFormatProvider provider)
    {
        return ((IConvertible)_value).ToUInt64(provider);
    }





    /// <summary>
    /// Vráti hodnotu <c>true</c> ak hodnota <paramref name="left"/> je menšia ako <paramref name="right"/>.
    /// </summary>
    [JetBrains.Annotations.Pure]
    public static bool operator <(ParagonNumber left, ParagonNumber right)
    {
        // All four relational operators compare through CompareTo, so they follow numeric order.
        return left.CompareTo(right) < 0;
    }

    /// <summary>
    /// Vráti hodnotu <c>true</c> ak hodnota <paramref name="left"/> je menšia alebo rovná <paramref name="right"/>.
    /// </summary>
    [JetBrains.Annotations.Pure]
    public static bool operator <=(ParagonNumber left, ParagonNumber right)
    {
        return left.CompareTo(right) <= 0;
    }



    /// <summary>
    /// Vráti hodnotu <c>true</c> ak hodnota <paramref name="left"/> je väčšia ako <paramref name="right"/>.
    /// </summary>
    [JetBrains.Annotations.Pure]
    public static bool operator >(ParagonNumber left, ParagonNumber right)
    {
        return left.CompareTo(right) > 0;
    }

    /// <summary>
    /// Vráti hodnotu <c>true</c> ak hodnota <paramref name="left"/> je väčšia alebo rovná <paramref name="right"/>.
    /// </summary>
    [JetBrains.Annotations.Pure]
    public static bool operator >=(ParagonNumber left, ParagonNumber right)
    {
        return left.CompareTo(right) >= 0;
    }
}
