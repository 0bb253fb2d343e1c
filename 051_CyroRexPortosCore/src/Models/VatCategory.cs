using JetBrains.Annotations;
using CyroRex.Portos.Core.Resources;
using System;
using System.Globalization;

namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// Represents immutable <c>VatCategory</c> domain value type.
    /// </summary>
    public struct VatCategory :
        IComparable,
        IComparable<VatCategory>,
        IEquatable<VatCategory>,
        IFormattable
    {
        /// <summary>
        /// The required VAT category minimum value.
        /// </summary>
        public const Int32 MinValue = 1;

        /// <summary>
        /// The required VAT category maximum value.
        /// </summary>
        public const Int32 MaxValue = 5;

        /// <summary>
        /// The constructors keep this value within MinValue..MaxValue. However,
        /// default(VatCategory), which is also what a failed TryParse returns, holds 0, and IsValid
        /// rejects 0. Passing such an instance to the copy constructor throws, because that
        /// constructor validates again.
        /// </summary>
        private readonly Int32 value;

        /// <summary>
        /// Initializes a new instance of the <see cref="VatCategory" /> struct.
        /// </summary>
        /// <param name="vatCategory">The <see cref="VatCategory" />.</param>
        public VatCategory(VatCategory vatCategory)
            : this(vatCategory.value) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="VatCategory" /> struct.
        /// </summary>
        /// <param name="value">The VAT category <c>Int32</c> value.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// If the value is less than <see cref="MinValue" /> or if it is greater than <see
        /// cref="MaxValue" />.
        /// </exception>
        public VatCategory(Int32 value)
        {
            // Validation comes before assignment, so no constructor ever builds an instance
            // outside the range.
            Validate(value);

            this.value = value;
        }

        [PublicAPI]
        public static Boolean IsValid(Int32 value)
        {
            // Both bounds are inclusive: 1 and 5 are valid, while 0 and 6 are not.
            return value >= MinValue
                && value <= MaxValue;
        }

        private static void Validate(Int32 value)
        {
            if (!IsValid(value)) {
                // The message text comes from resources and is formatted with the current culture.
                var message = String.Format(ValidationMessages.InvalidVatCategoryFormat, value);

                throw new ArgumentOutOfRangeException(nameof(value), message);
            }
        }

        /// <summary>
        /// This implicit conversion can throw: assigning 0 or 6 to a VatCategory raises
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static implicit operator VatCategory(Int32 value)
        {
            return new VatCategory(value);
        }

        public static implicit operator Int32(VatCategory vatCategory)
        {
            // This never throws. A default instance yields 0.
            return vatCategory.value;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// <see cref="object.GetHashCode()" />
        /// is suitable for use in hashing algorithms and data structures like a hash
        /// table.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object" />.
        /// </returns>
        public override Int32 GetHashCode()
        {
            // Equal categories hold equal integers, so the integer hash matches Equals.
            return value.GetHashCode();
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />,
        /// is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare with this
        /// instance.</param>
        /// <returns>
        ///     <c>true</c> if the specified <see cref="System.Object" /> is
        ///     equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override Boolean Equals(Object obj)
        {
            if (obj is VatCategory vatCategory) {
                return Equals(vatCategory);
            }

            return false;
        }

        /// <summary>
        /// Indicates whether the current object is equal to another <see cref="VatCategory"
        /// />.
        /// </summary>
        /// <param name="other">
        /// An <see cref="VatCategory" /> object to compare with this object.
        /// </param>
        /// <returns>
        /// <c>true</c> if the current object is equal to the other parameter; otherwise,
        /// <c>false</c>.
        /// </returns>
        public Boolean Equals(VatCategory other)
        {
            return Equals(this, other);
        }

        /// <summary>
        /// Indicates whether the two <see cref="VatCategory" /> items are equal.
        /// </summary>
        /// <param name="x">The first <see cref="VatCategory" /> object to compare.</param>
        /// <param name="y">The second <see cref="VatCategory" /> object to compare.</param>
        /// <returns>
        /// <c>true</c> if x and y are equal; otherwise, <c>false</c>.
        /// </returns>
        public static Boolean Equals(VatCategory x, VatCategory y)
        {
            return x.value == y.value;
        }

        /// <summary>
        /// Determines whether the specified <see cref="VatCategory" />,
        /// is equal to this instance.
        /// </summary>
        /// <param name="x">The first <see cref="VatCategory" /> object to compare.</param>
        /// <param name="y">The second <see cref="VatCategory" /> object to compare.</param>
        /// <returns>
        /// <c>true</c> if x and y are equal; otherwise, <c>false</c>.
        /// </returns>
        public static Boolean operator ==(VatCategory x, VatCategory y)
        {
            return Equals(x, y);
        }

        /// <summary>
        /// Determines whether the specified <see cref="VatCategory" />,
        /// is not equal to this instance.
        /// </summary>
        /// <param name="x">The first <see cref="VatCategory" /> object to compare.</param>
        /// <param name="y">The second <see cref="VatCategory" /> object to compare.</param>
        /// <returns>
        /// <c>true</c> if x and y are not equal; otherwise, <c>false</c>.
        /// </returns>
        public static Boolean operator !=(VatCategory x, VatCategory y)
        {
            return !Equals(x, y);
        }

        /// <summary>
        /// Compares the current instance with another object of the same type and
        /// returns an integer that indicates whether the current instance precedes,
        /// follows, or occurs in the same position in the sort order as the other
        /// object.
        /// </summary>
        /// <param name="obj">
        /// An object to compare with this instance.
        /// </param>
        /// <returns>
        /// A value that indicates the relative order of the objects being compared.
        /// The return value has these meanings: Less than zero
        /// This instance precedes <paramref name="obj" /> in the sort order.
        /// Zero This instance occurs in the same position in the sort order as
        /// <paramref name="obj" />. Greater than zero This instance follows
        /// <paramref name="obj" /> in the sort order.
        /// </returns>
        /// <exception cref="System.ArgumentException">
        /// <paramref name="obj" /> is not the same type as this instance.
        /// </exception>
        public Int32 CompareTo(Object obj)
        {
            if (obj is VatCategory vatCategory) {
                return CompareTo(vatCategory);
            }

            // Null throws here just as any other type does, rather than sorting first.
            throw new ArgumentException("Object is not VatCategory.", nameof(obj));
        }

        /// <summary>
        /// Compares the current instance with another <see cref="VatCategory" />.
        /// </summary>
        /// <param name="other">The other <see cref="VatCategory" />.</param>
        /// <returns>
        /// A signed number indicating the relative order of this instance and
        /// <paramref name="other" />.
        /// </returns>
        public Int32 CompareTo(VatCategory other)
        {
            return value.CompareTo(other.value);
        }

        /// <summary>
        /// Converts the value of the specified instance to its equivalent string
        /// representation using the specified format.
        /// </summary>
        /// <param name="format">
        /// A numeric format string.
        /// </param>
        /// <returns>
        /// The string representation of the value of this instance as specified by
        /// <paramref name="format" />.
        /// </returns>
        /// <exception cref="System.FormatException">
        /// <paramref name="format" /> is invalid.
        /// </exception>
        public string ToString(string format)
        {
            // Formats with the current culture.
            return value.ToString(format);
        }

        /// <summary>
        /// Converts the numeric value of this instance to its equivalent string representation
        /// using the specified format and culture-specific format information.
        /// </summary>
        /// <param name="format">
        /// A numeric format string.
        /// </param>
        /// <param name="provider">
        /// An <see cref="T:System.IFormatProvider" />
        /// that supplies culture-specific formatting information.
        /// </param>
        /// <returns>
        /// A string containing the value of the current instance in the specified format.
        /// </returns>
        /// <exception cref="T:System.FormatException">
        /// <paramref name="format" /> is invalid.
        /// </exception>
        public string ToString(string format, IFormatProvider provider)
        {
            return value.ToString(format, provider);
        }

        /// <summary>
        /// Converts the numeric value of the current instance to its equivalent
        /// string representation using the invariant culture-specific format.
        /// </summary>
        /// <returns>
        /// String
        /// </returns>
        public override String ToString()
        {
            // The invariant culture keeps the text the same whatever the thread's culture, e.g.
            // "3".
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts the string representation of an Int32 value equivalent to the
        /// specified <see cref="VatCategory" /> instance using the invariant culture
        /// format for the specified string representation.
        /// </summary>
        /// <param name="s">
        /// String to be parsed.
        /// </param>
        /// <returns>
        /// The <see cref="VatCategory" /> equivalent of the input string.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="s" /> argument is null.
        /// </exception>
        /// <exception cref="System.FormatException">
        /// <paramref name="s" /> argument is not in the correct format.
        /// </exception>
        [PublicAPI]
        public static VatCategory Parse(string s)
        {
            // Int32.Parse allows surrounding whitespace and a leading sign. A null string throws
            // ArgumentNullException, non-digits throw FormatException, and numbers beyond Int32
            // throw OverflowException. A parsed value outside 1..5 throws
            // ArgumentOutOfRangeException from the constructor.
            var number = Int32.Parse(s, CultureInfo.InvariantCulture);

            return new VatCategory(number);
        }

        /// <summary>
        /// Converts the string representation of an Int32 value equivalent to the
        /// specified <see cref="VatCategory" /> instance using the invariant culture
        /// format for the specified string representation.
        /// </summary>
        /// <param name="s">
        /// String to be parsed.
        /// </param>
        /// <param name="receiptNumber">
        /// When this method returns the method will indicate whether the parsing
        /// succeeded. <c>true</c> if the parsing succeeded and the resulting <see
        /// cref="VatCategory" /> is placed in <paramref name="receiptNumber" />;
        /// otherwise, the method returns <c>false</c> and <paramref
        /// name="receiptNumber" /> is equal to its default value.
        /// </param>
        /// <returns>
        /// <c>true</c> if the method succeeded, <c>false</c> otherwise.
        /// </returns>
        public static bool TryParse(string s, out VatCategory receiptNumber)
        {
            // Int32.TryParse without a provider reads the current culture, whereas Parse uses the
            // invariant one; for plain digits both give the same result. IsValid runs before
            // construction, so the constructor cannot throw, and null or out-of-range input simply
            // returns false.
            var success = Int32.TryParse(s, out var number)
                && IsValid(number);

            // On failure the output is default(VatCategory), which holds 0.
            receiptNumber = success
                ? new VatCategory(number)
                : default(VatCategory);

            return success;
        }

        /// <summary>
        /// Determines whether the specified string is representing the valid <see
        /// cref="VatCategory" /> instance using the invariant culture format for the
        /// specified representation.
        /// </summary>
        /// <param name="s">
        /// String to be checked.
        /// </param>
        /// <returns>
        /// <c>true</c> if the string represents the valid <see cref="VatCategory" />
        /// instance; <c>false</c> otherwise.
        /// </returns>
        [PublicAPI]
        public static bool CanParseToValidVatCategory(string s)
        {
            // Applies the same checks as TryParse without building an instance.
            var success = Int32.TryParse(s, out var number)
                && IsValid(number);

            return success;
        }
    }
}
