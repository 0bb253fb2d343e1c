using App.Text;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace WellaLio.Core.Data
{
    /// <summary>
    /// Represents a unique receipt registry number identifier.
    /// </summary>
    /// <seealso cref="IEquatable{T}" />
    [Serializable]
    public struct ReceiptNumberId : ISerializable, IEquatable<ReceiptNumberId>
    {
        private readonly Year _year;

        private readonly Month _month;

        private readonly ReceiptNumber _number;


        /// <summary>
        /// Initializes a new instance of the <see cref="ReceiptNumberId"/> struct.
        /// </summary>
        /// <param name="id">Another instance from where to copy.</param>
        public ReceiptNumberId(ReceiptNumberId id) : this(id.Year, id.Month, id.Number)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReceiptNumberId"/> struct.
        /// </summary>
        /// <param name="year">The big year.</param>
        /// <param name="month">The month.</param>
        /// <param name="number">The receipt number.</param>
        public ReceiptNumberId(Year year, Month month, ReceiptNumber number)
        {
            // The values are stored as given, and no range check happens here.
            _year = year;
            _month = month;
            _number = number;
        }


        /// <summary>
        /// Used by <see cref="ISerializable"/> interface.
        /// Should be a private constructor for better performance.
        /// </summary>
        private ReceiptNumberId(SerializationInfo info, StreamingContext context)
        {
            // This is the serialization constructor. The three keys read here must match the keys
            // written in GetObjectData.
            if (info == null)
                throw new ArgumentNullException(StringTable.GetString086());

            // Year and month are read as Int32 and the number as UInt32. Changing a stored type
            // breaks reading data that was written with the current types.
            _year = (Year)info.GetInt32(StringTable.GetString148());
            _month = (Month)info.GetInt32(StringTable.GetString149());
            _number = (ReceiptNumber)info.GetUInt32(StringTable.GetString150());
        }


        /// <summary>
        /// Gets the big year.
        /// </summary>
        public Year Year => _year;

        /// <summary>
        /// Gets the month.
        /// </summary>
        public Month Month => _month;

        /// <summary>
        /// Gets the receipt number.
        /// </summary>
        public ReceiptNumber Number => _number;


        #region ISerializable interface implementation

        /// <inheritdoc/>
        [SuppressMessage("Style", "IDE0041:Use 'is null' check", Justification = "<Pending>")]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(StringTable.GetString086());

            // These keys and stored types must stay in step with the serialization constructor.
            info.AddValue(StringTable.GetString148(), (int)Year);
            info.AddValue(StringTable.GetString149(), (int)Month);
            info.AddValue(StringTable.GetString150(), (uint)Number);
        }

        #endregion

        #region IEquatable<T>

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // This combines the three members FNV-style: it starts from a fixed seed, then for
            // each member multiplies by 16777619 and XORs in that member's hash. The unchecked
            // block lets the products wrap.
            unchecked {
                return (((-2128831035 * 16777619)
                      ^ Year.GetHashCode()) * 16777619
                      ^ Month.GetHashCode()) * 16777619
                      ^ Number.GetHashCode();
            }
        }

        /// <inheritdoc />
        public override bool Equals(object obj) => obj is ReceiptNumberId && Equals((ReceiptNumberId)obj);

        /// <inheritdoc />
        public bool Equals(ReceiptNumberId other) => Equals(this, other);

        /// <summary>
        /// Determines whether the specified <see cref="ReceiptNumberId"/> instances are considered equal.
        /// </summary>
        /// <param name="x">The left object to compare.</param>
        /// <param name="y">The right object to compare.</param>
        /// <returns>
        ///   <c>true</c> if <see cref="object" /> is the same instance
        ///   as this instance; otherwise, <c>false</c>.
        /// </returns>
        public static bool Equals(ReceiptNumberId x, ReceiptNumberId y)
        {
            if (ReferenceEquals(x, y))
                return true;

            // Equality is member-wise over Year, Month and Number, which are the same members
            // GetHashCode mixes.
            return x.Year == y.Year
                && x.Month == y.Month
                && x.Number == y.Number;
        }

        /// <summary>
        /// Determines whether the specified <see cref="ReceiptNumberId"/> instances are considered equal.
        /// </summary>
        /// <param name="x">The left object to compare.</param>
        /// <param name="y">The right object to compare.</param>
        /// <returns>
        ///   <c>true</c> if == is the same instance
        ///   as this instance; otherwise, <c>false</c>.
        /// </returns>
        public static bool operator ==(ReceiptNumberId x, ReceiptNumberId y) => Equals(x, y);

        /// <summary>
        /// Determines whether the specified <see cref="ReceiptNumberId"/> instances are not considered equal.
        /// </summary>
        /// <param name="x">The left object to compare.</param>
        /// <param name="y">The right object to compare.</param>
        /// <returns>
        ///   <c>true</c> if != is not the same instance
        ///   as this instance; otherwise, <c>false</c>.
        /// </returns>
        public static bool operator !=(ReceiptNumberId x, ReceiptNumberId y) => !Equals(x, y);

        #endregion
    }
}
