using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace WellaLio
{
    /// <summary>
    /// Predstavuje hodnota zákazníka.
    /// </summary>
    /// <remarks>
    /// Aktuálna maximálna dĺžka sú <see cref="MaxLength"/> znaky.
    /// </remarks>
    public sealed class CustomerId : IEquatable<CustomerId>, IComparable<CustomerId>, IDeepCloneable<CustomerId>, IDeepCloneable, ICloneable, IEnumerable<char>, System.Collections.IEnumerable
    {
        /// <summary>
        /// Minimálna dĺžka hodnoty zákazníka.
        /// </summary>
        public const byte MinLength = 0x1;

        /// <summary>
        /// Maximálna dĺžka hodnoty zákazníka.
        /// </summary>
        public const byte MaxLength = 50;

        /// <summary>
        /// Hodnota zákazníka.
        /// </summary>
        private readonly string __value;

        /// <summary>
        /// Umožňuje inicializovať novú inštanciu triedy <see cref="CustomerId"/> zo zadanej inštancie.
        /// </summary>
        /// <exception cref="ArgumentNullException">
        /// Predaný argument <paramref name="customerId"/> je <see langword="null"/>.
        /// </exception>
        public CustomerId(CustomerId customerId)
        {
            if (customerId == null)
                throw new ArgumentNullException("customerId");

            // Shares the source string without checking it again. The source was validated when it
            // was built, and strings are immutable.
            __value = customerId.__value;
        }

        /// <summary>
        /// Umožňuje inicializovať novú inštanciu triedy <see cref="CustomerId"/> z predaného reťazca.
        /// </summary>
        /// <param name="value">Hodnota identifikátora zákazníka.</param> 
        /// <exception cref="ArgumentNullException">
        /// Predaný argument <paramref name="value"/> je <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Predaný argument <paramref name="value"/> nie je validná hodnota v rámci 
        /// povolenej dĺžky <see cref="MinLength"/> až <see cref="MaxLength"/>.
        /// </exception>
        /// <seealso cref="CustomerId"/>
        public CustomerId(string value)
        {
            // An explicit null check, so that null gives an ArgumentNullException rather than the
            // ArgumentException that Validate would throw, because IsValid returns false for null.
            if (value == null)
                throw new ArgumentNullException("value");

            // Every instance made from a string passes through here, so __value always satisfies
            // the length pattern that IsValid checks.
            Validate(value);
            __value = value;
        }

        /// <summary>
        /// Vráti dĺžku hodnoty zákazníka.
        /// </summary>
        public int Length
        {
            get
            {
                return __value.Length;
            }
        }

        /// <summary>
        /// Vráti informáciu, či zadaná hodnota identifikátora customerId je validná podľa 
        /// princípu dĺžky:
        /// - long - <see cref="MinLength"/> až <see cref="MaxLength"/> znakov.
        /// </summary>
        public static bool IsValid(string? value)
        {
            // The pattern is built from a resource format string with MinLength and MaxLength
            // filled in, so the bounds are 1 to 50 unless the resource changes them. Because the
            // format is applied on every call, a bound placeholder missing from the resource would
            // silently drop that bound.
            return value != null && Regex.IsMatch(value, String.Format(Resources.ResourceStrings.CustomerIdRegex, MinLength, MaxLength));
        }

        /// <summary>
        /// Predstavuje funkciu, ktorá validuje a vyhodnocuje zadanú hodnotu na validnosť podľa zásad platných pre 
        /// <see cref="CustomerId"/>.
        /// </summary>
        /// <param name="value">
        /// Zadaná hodnota identifikátora zákazníka na validáciu.
        /// </param>
        /// <exception cref="ArgumentException">
        /// Predaný argument <paramref name="value"/> nie je validná hodnota v rámci 
        /// povolenej dĺžky <see cref="MinLength"/> až <see cref="MaxLength"/>.
        /// </exception>
        /// <seealso cref="CustomerId(string)"/>
        private static void Validate(string value)
        {
            if (!IsValid(value)) throw new ArgumentException(Resources.ResourceStrings.Argument_Invalid_Value, "value");
        }

        /// <summary>
        /// Predstavuje explicitný implicitný operátor, ktorý umožňuje konvertovať zadanú hodnotu reťazca
        /// na <see cref="CustomerId"/>.
        /// </summary>
        /// <param name="value">
        /// Zadaná hodnota identifikátora zákazníka na konverziu.
        /// </param>
        /// <exception cref="ArgumentException">
        /// Predaný argument <paramref name="value"/> nie je validná hodnota v rámci 
        /// povolenej dĺžky <see cref="MinLength"/> až <see cref="MaxLength"/>.
        /// </exception>
        /// <returns>
        /// Inštancia triedy <see cref="CustomerId"/> alebo <see langword="null"/>.
        /// </returns>
        /// <seealso cref="CustomerId(string)"/>
        public static implicit operator CustomerId?(string? value)
        {
            // A null string becomes a null CustomerId and does not throw. Any non-null string that
            // fails validation still throws an ArgumentException.
            if (value == null) return null;
            return new CustomerId(value);
        }

        /// <summary>
        /// Predstavuje explicitný implicitný operátor, ktorý umožňuje konvertovať zadaný objekt 
        /// <see cref="CustomerId"/> na <see cref="string"/>.
        /// </summary>
        /// <param name="customerId">
        /// Objekt <see cref="CustomerId"/> určený na konverziu.
        /// </param>
        /// <returns>
        /// Inštancia triedy <see cref="string"/> alebo <see langword="null"/>.
        /// </returns>
        public static implicit operator string?(CustomerId? customerId)
        {
            if (customerId is null) return null;
            return customerId.__value;
        }

        /// <summary>
        /// Predstavuje funkciu, ktorá vytvorí hash kód z objektu <see cref="CustomerId"/>.
        /// </summary>
        /// <returns>
        /// Returns Hash kód objektu <see cref="CustomerId"/>.
        /// </returns>
        public override int GetHashCode()
        {
            // Uses the same OrdinalIgnoreCase comparer as Equals, so values that differ only in
            // case hash the same. Changing either one alone would break the hash contract used by
            // dictionaries and sets.
            return StringComparer.OrdinalIgnoreCase.GetHashCode(__value);
        }

        /// <summary>
        /// Predstavuje predikát, ktorý umožňuje určiť či sú objekty rovnaké.
        /// </summary>
        /// <param name="obj">
        /// Zadaná inštancia objektu na porovnanie s aktuálnou inštanciou.
        /// </param>
        /// <returns>
        /// Ak sú oba objekty rovnaké, tak vráti hodnotu <see langword="true"/>,
        /// inak vráti hodnotu <see langword="false"/>.
        /// </returns>
        public override bool Equals(object? obj)
        {
            // The type check excludes null and other types. A plain string obj is never equal to a
            // CustomerId here, even though implicit conversions exist between the two.
            return obj is CustomerId && Equals((CustomerId)obj);
        }

        /// <summary>
        /// Predstavuje predikát, ktorý umožňuje určiť, či je aktuálna inštancia objektu <see cref="CustomerId"/>
        /// rovnaká ako zadaná inštancia objektu <see cref="CustomerId"/>.
        /// </summary>
        /// <param name="other">
        /// Zadaná inštancia objektu <see cref="CustomerId"/> na porovnanie s aktuálnou inštanciou.
        /// </param>
        /// <returns>
        /// Ak je aktuálna inštancia objektu <see cref="CustomerId"/> rovnaká ako zadaná inštancia objektu 
        /// <see cref="CustomerId"/>, tak sa vráti <see langword="true"/>,
        /// inak sa vráti hodnotu <see langword="false"/>.
        /// </returns>
        public bool Equals(CustomerId? other)
        {
            return Equals(this, other);
        }

        /// <summary>
        /// Predstavuje predikát, ktorý umožňuje určiť či sú objekty rovnaké.
        /// </summary>
        /// <param name="x">
        /// Zadaná inštancia objektu na porovnanie.
        /// </param>
        /// <param name="y">
        /// Zadaná inštancia objektu na porovnanie.
        /// </param>
        /// <returns>
        /// Ak sú oba objekty rovnaké, tak vráti hodnotu <see langword="true"/>,
        /// inak vráti hodnotu <see langword="false"/>.
        /// </returns>
        public static bool Equals(CustomerId? x, CustomerId? y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (x is null || y is null) return false;

            // Comparison is ordinal and ignores case: "SK123" equals "sk123", but culture-specific
            // equivalences are not applied.
            return StringComparer.OrdinalIgnoreCase.Equals(x.__value, y.__value);
        }

        /// <summary>
        /// Predstavuje predikát, ktorý rozhoduje o rovnosti dvoch inštancií 
        /// objektu <see cref="CustomerId"/>.
        /// </summary>
        /// <param name="x">Prvá zadaná inštancia.</param>
        /// <param name="y">Druhá zadaná inštancia.</param>
        /// <returns>
        /// Ak sú obe inštancie rovnaké, tak vráti hodnotu <see langword="true"/>,
        /// inak vráti hodnotu <see langword="false"/>.
        /// </returns>
        public static bool operator ==(CustomerId? x, CustomerId? y)
        {
            return Equals(x, y);
        }

        /// <summary>
        /// Predstavuje predikát, ktorý rozhoduje o nerovnosti dvoch inštancií 
        /// objektu <see cref="CustomerId"/>.
        /// </summary>
        /// <param name="x">Prvá zadaná inštancia.</param>
        /// <param name="y">Druhá zadaná inštancia.</param>
        /// <returns>
        /// Ak nie sú obe inštancie rovnaké, tak vráti hodnotu <see langword="true"/>,
        /// inak vráti hodnotu <see langword="false"/>.
        /// </returns>
        public static bool operator !=(CustomerId? x, CustomerId? y)
        {
            return !Equals(x, y);
        }

        /// <summary>
        /// Predstavuje funkciu, ktorá umožňuje usporiadať v poradí aktuálnu inštanciu voči zadanej 
        /// inštancii objektu <see cref="CustomerId"/>.
        /// </summary>
        /// <param name="other">
        /// Zadaná inštancia objektu <see cref="CustomerId"/> na porovnanie.
        /// </param>
        /// <returns>
        /// Returns zápornú hodnotu ak je aktuálna inštancia objektu <see cref="CustomerId"/> nižšia 
        /// ako porovnávaná inštancia objektu <see cref="CustomerId"/>, 
        /// inak vráti <c>0</c> ak sú hodnoty oboch objektov <see cref="CustomerId"/> rovnaké, inak 
        /// vráti kladnú hodnotu ak je aktuálna inštancia objektu <see cref="CustomerId"/> vyššia ako 
        /// porovnávaná inštancia objektu <see cref="CustomerId"/>.
        /// </returns>
        public int CompareTo(CustomerId? other)
        {
            // By convention, any instance sorts after null.
            if (other == null) return 1;
            // This ordering agrees with Equals, since both ignore case ordinally, so a result of 0
            // always means the values are equal.
            return StringComparer.OrdinalIgnoreCase.Compare(__value, other.__value);
        }

        /// <summary>
        /// Predstavuje reťazcovú reprezentáciu hodnotu identifikátora zákazníka.
        /// </summary>
        /// <returns>Reťazcovú reprezentáciu hodnotu identifikátora zákazníka.</returns>
        public override string ToString()
        {
            return __value;
        }

        /// <summary>
        /// Vytvorí kópiu inštancie objektu <see cref="CustomerId"/>.
        /// </summary>
        /// <returns>
        /// Nová inštancia objektu <see cref="CustomerId"/>.
        /// </returns>
        public CustomerId DeepClone()
        {
            // Builds the copy through the string constructor, so the value is validated again on
            // every clone.
            return new CustomerId(__value);
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }

        object ICloneable.Clone()
        {
            return DeepClone();
        }

        public IEnumerator<char> GetEnumerator()
        {
            // Enumerates the characters of the stored string, so the instance can be used directly
            // as a sequence of chars.
            return __value.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
