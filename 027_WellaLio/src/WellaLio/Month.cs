using System;
using System.Globalization;
using JetBrains.Annotations;
using VatRates;

namespace WellaLio;

/// <summary>
/// Mesiac od 1 do 12
/// </summary>
public readonly struct Month : IComparable, IComparable<Month>, IEquatable<Month>, IFormattable
{
    /// <summary>
    /// Najmenšia možná hodnota mesiaca.
    /// </summary>
    public const int MinValue = 1;
    /// <summary>
    /// Najvačšia možná hodnota mesiaca.
    /// </summary>
    public const int MaxValue = 12;
    /// <summary>
    /// default(Month) holds 0, outside 1 to 12, without passing the constructor; it also comes from
    /// a failed TryParse, and ToByte and ToString then give 0.
    /// </summary>
    private readonly int _value;

    /// <summary>
    /// Vytvorí <see cref="Month"/>.
    /// </summary>
    public Month(Month month) : this(month._value)
    {
    }
    /// <summary>
    /// Vytvorí <see cref="Month"/>.
    /// </summary>
    public Month(int value)
    {
        // Range is checked before assignment, so a constructed Month is always within 1 to 12.
        ThrowIfInvalid(value);
        this._value = value;
    }



    /// <summary>
    /// Vráti hodnotu, či hodnota mesiaca je platná.
    /// </summary>
    /// <param name="value">hodnota mesiaca</param>
    /// <returns>Výsledok testu platnosti.</returns>
    [JetBrains.Annotations.Pure]
    public static bool IsValid(int value)
    {
        if (value < MinValue) return false;

        if (value > MaxValue) return false;

        return true;
    }

    private static void ThrowIfInvalid(int s)
    {
        if (!IsValid(s))
        {
            // Parameter name "value" matches the constructor; Parse and the int conversion surface
            // this same exception.
            throw new ArgumentOutOfRangeException("value");
        }
    }


    /// <summary>
    /// Operator implicitnej konverzie z typu int do <see cref="Month"/>.
    /// </summary>
    [return: System.Diagnostics.CodeAnalysis.NotNull]
    [JetBrains.Annotations.Pure]
    public static implicit operator Month(int value)
    {
        // Throws ArgumentOutOfRangeException for ints outside 1 to 12, for example 0 or 13.
        return new(value);
    }


    /// <summary>
    /// Operator implicitnej konverzie z <see cref="Month"/> na typu <c>int</c>.
    /// </summary>
    [return: System.Diagnostics.CodeAnalysis.NotNull]
    [JetBrains.Annotations.Pure]
    public static implicit operator int(Month month)
    {
        return month._value;
    }


    /// <summary>
    /// Vráti hash kód pre objekt <see cref="Month"/>.
    /// </summary>
    [JetBrains.Annotations.Pure]
    public override int GetHashCode()
    {
        return _value.GetHashCode();
    }



    /// <summary>
    /// Určuje či dany objekt je ekvivalentný k aktuálnemu objektu
    /// </summary>
    [JetBrains.Annotations.Pure]
    [ContractAnnotation("obj:null => false")]
    public override bool Equals(object obj)
    {
        return obj is Month m && Equals(m);
    }

    /// <summary>
    /// Určuje či dany <see cref="Month"/> je ekvivalentný k aktuálnemu objektu <see cref="Month"/>.
    /// </summary>
    [JetBrains.Annotations.Pure]
    public bool Equals(Month other)
    {
        return Equals(this, other);
    }

    /// <summary>
    /// Určuje či dva objekty <see cref="Month"/> sú ekvivalentné.
    /// </summary>
    [JetBrains.Annotations.Pure]
    public static bool Equals(Month x, Month y)
    {
        return x._value == y._value;
    }


    /// <summary>
    /// Určuje, či dva objekty <see cref="Month"/> sú rovné.
    /// </summary>
    [JetBrains.Annotations.Pure]
    public static bool operator ==(Month x, Month y)
    {
        return Equals(x, y);
    }
    /// <summary>
    /// Určuje, či dva objekty <see cref="Month"/> sú nerovné.
    /// </summary>
    [JetBrains.Annotations.Pure]
    public static bool operator !=(Month x, Month y)
    {
        return !Equals(x, y);
    }


    /// <summary>
    /// Porovná inštanciu s iným objektom a vráti odpoveď, či je vačšia.
    /// </summary>
    [JetBrains.Annotations.Pure]
    public int CompareTo(object obj)
    {
        if (obj is Month month)
        {
            return CompareTo(month);
        }

        // Null and any non-Month argument throw rather than being ordered.
        throw new ArgumentException("", nameof(obj));
    }

    /// <summary>
    /// Porovná inštanciu s iným objektom a vráti odpoveď, či je vačšia.
    /// </summary>
    [JetBrains.Annotations.Pure]
    public int CompareTo(Month other)
    {
        return _value.CompareTo(other._value);
    }


    /// <summary>
    /// Vráti hodnotu ako bajt.
    /// </summary>
    [JetBrains.Annotations.Pure]
    public byte ToByte()
    {
        // Stored values are 0 to 12, so the cast never truncates.
        return (byte)_value;
    }

    /// <summary>
    /// Vráti reťazec použitím formátu.
    /// </summary>
    [JetBrains.Annotations.Pure]
    [return: System.Diagnostics.CodeAnalysis.NotNull]
    public string ToString(string format)
    {
        // Invariant culture keeps the output independent of the thread culture.
        return ToString(format, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Vráti reťazec použitím formátu a lokalizácie.
    /// </summary>
    [JetBrains.Annotations.Pure]
    [return: System.Diagnostics.CodeAnalysis.NotNull]
    public string ToString(string format, IFormatProvider provider)
    {
        return _value.ToString(format, provider);
    }

    /// <summary>
    /// Vráti reťazec.
    /// </summary>
    [JetBrains.Annotations.Pure]
    [return: System.Diagnostics.CodeAnalysis.NotNull]
    public override string ToString()
    {
        return InvariantFormatExtensions.ToInvariantString(_value);
    }


    /// <summary>
    /// Prevedie reťazec do objektu <see cref="Month"/>. Pri chybnom vstupe vypisuje výnimku.
    /// </summary>
    /// <param name="s">Reťazec, ktorý je vstupom na konverziu.</param>
    [JetBrains.Annotations.Pure]
    public static Month Parse(string s)
    {
        // Null, non-numeric or overflowing input throws here before the range check; "13" parses
        // and then throws ArgumentOutOfRangeException.
        var number = int.Parse(s, CultureInfo.InvariantCulture);

        return new(number);
    }

    /// <summary>
    /// Skúsi previesť reťazec do objektu <see cref="Month"/>.
    /// </summary>
    /// <remarks>
    /// Notes to Callers: This method does not generate an exception if s is invalid or null.
    /// </remarks>
    public static bool TryParse(string s, out Month receiptNumber)
    {
        // Range is checked before construction, so an out-of-range number gives false instead of
        // throwing. This int.TryParse overload uses the current culture.
        var b = int.TryParse(s, out var number) && IsValid(number);

        // On failure the out value is default, whose value is 0.
        receiptNumber = b ? new(number) : default;

        return b;
    }


    /// <summary>
    /// Skontroluje, či je reťazec prevedený do objektu <see cref="Month"/>.
    /// </summary>
    [JetBrains.Annotations.Pure]
    public static bool CanParseToValidMonth(string s)
    {
        // Same checks as TryParse without producing a Month.
        var b = int.TryParse(s, out var number);

        if (b is false) return false;

        return IsValid(number);
    }




    /// <summary>
    /// Vráti hodnotu <c>true</c>, ak hodnota <paramref name="left"/> je menšia ako <paramref name="right"/>.
    /// </summary>
    [JetBrains.Annotations.Pure]
    public static bool operator <(Month left, Month right)
    {
        return left.CompareTo(right) < 0;
    }

    /// <summary>
    /// Vráti hodnotu <c>true</c> ak hodnota <paramref name="left"/> je menšia alebo rovná <paramref name="right"/>.
    /// </summary>
    [JetBrains.Annotations.Pure]
    public static bool operator <=(Month left, Month right)
    {
        return left.CompareTo(right) <= 0;
    }



    /// <summary>
    /// Vráti hodnotu <c>true</c> ak hodnota <paramref name="left"/> je väčšia ako <paramref name="right"/>.
    /// </summary>
    [JetBrains.Annotations.Pure]
    public static bool operator >(Month left, Month right)
    {
        return left.CompareTo(right) > 0;
    }

    /// <summary>
    /// Vráti hodnotu <c>true</c> ak hodnota <paramref name="left"/> je väčšia alebo rovná <paramref name="right"/>.
    /// </summary>
    [JetBrains.Annotations.Pure]
    public static bool operator >=(Month left, Month right)
    {
        return left.CompareTo(right) >= 0;
    }
}
