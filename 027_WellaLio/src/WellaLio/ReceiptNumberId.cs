namespace WellaLio;

using System.Runtime.Serialization;

/// <summary>
/// Represents a unique receipt number issued in a context of <see cref="Year"/> and <see cref="Month"/>.
/// This struct is immutable.
/// </summary>
[Serializable]
public struct ReceiptNumberId : ISerializable, IEquatable<ReceiptNumberId>
{
	/// <summary>
	/// Creates a new instance from specified <paramref name="id"/>.
	/// </summary>
	/// <param name="id">Source of the copying.</param>
	public ReceiptNumberId(ReceiptNumberId id) : this(id.Year, id.Month, id.Number)
	{ }
	/// <summary>
	/// Creates a new instance from specified <paramref name="year"/> and <paramref name="month"/>.
	/// </summary>
	/// <param name="year">Year of the issuance.</param>
	/// <param name="month">Month of the issuance.</param>
	/// <param name="number">Unique receipt number.</param>
	public ReceiptNumberId(Year year, Month month, ReceiptNumber number)
	{
		// Values are stored without any range check.
		Year = year;
		Month = month;
		Number = number;
	}

	/// <summary>
	/// Reads the keys written by GetObjectData; renaming Year, Month or Number changes the key and
	/// stops previously serialized data from loading.
	/// </summary>
	private ReceiptNumberId(SerializationInfo info, StreamingContext context)
	{
		if (info == null) throw new ArgumentNullException(nameof(info));
		// The stored value types must match those written: Int32 for Year and Month, UInt32 for
		// Number.
		Year = (Year)info.GetInt32(nameof(Year));
		Month = (Month)info.GetInt32(nameof(Month));
		Number = (ReceiptNumber)info.GetUInt32(nameof(Number));
	}

	/// <summary>
	/// Year of the issuance.
	/// </summary>
	public readonly Year Year { get; }

	/// <summary>
	/// Month of the issuance.
	/// </summary>
	public readonly Month Month { get; }

	/// <summary>
	/// Unique receipt number.
	/// </summary>
	public readonly ReceiptNumber Number { get; }

	/// <inheritdoc/>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		// Each member is written as a primitive through an explicit cast, so Year, Month and
		// ReceiptNumber need conversions in both directions.
		if (info == null) throw new ArgumentNullException(nameof(info));
		info.AddValue(nameof(Year), (int)Year);
		info.AddValue(nameof(Month), (int)Month);
		info.AddValue(nameof(Number), (uint)Number);
	}

	/// <inheritdoc/>
	public override int GetHashCode()
	{
		const int p = 16777619;
		int hash = unchecked((int)2166136261);

		// Combines the same three members Equals compares; the order of the steps affects the hash
		// value.
		hash = (hash * p) ^ Year.GetHashCode();
		hash = (hash * p) ^ Month.GetHashCode();
		hash = (hash * p) ^ Number.GetHashCode();

		return hash;
	}

	/// <inheritdoc/>
	public override bool Equals(object obj) => obj is ReceiptNumberId id && Equals(id);
	/// <inheritdoc/>
	public bool Equals(ReceiptNumberId other) => Equals(this, other);
	/// <summary>
	/// Determines whether <paramref name="x"/> is equal to <paramref name="y"/> or not.
	/// </summary>
	/// <param name="x">An <see cref="ReceiptNumberId"/> instance to compare to <paramref name="y"/>.</param>
	/// <param name="y">An <see cref="ReceiptNumberId"/> instance to compare to <paramref name="x"/>.</param>
	/// <returns>true when <paramref name="x"/> is equal to <paramref name="y"/>; otherwise, false.</returns>
	public static bool Equals(ReceiptNumberId x, ReceiptNumberId y)
	{
		if (ReferenceEquals(x, y)) return true;

		// Two IDs are equal only when year, month and number all match; the same number in another
		// month is a different ID.
		return (x.Year == y.Year) && (x.Month == y.Month) && (x.Number == y.Number);
	}

	/// <summary>
	/// Determines whether <paramref name="x"/> is equal to <paramref name="y"/> or not.
	/// </summary>
	/// <param name="x">An <see cref="ReceiptNumberId"/> instance to compare to <paramref name="y"/>.</param>
	/// <param name="y">An <see cref="ReceiptNumberId"/> instance to compare to <paramref name="x"/>.</param>
	/// <returns>true when <paramref name="x"/> is equal to <paramref name="y"/>; otherwise, false.</returns>
	public static bool operator ==(ReceiptNumberId x, ReceiptNumberId y) => Equals(x, y);
	/// <summary>
	/// Determines whether <paramref name="x"/> is equal to <paramref name="y"/> or not.
	/// </summary>
	/// <param name="x">An <see cref="ReceiptNumberId"/> instance to compare to <paramref name="y"/>.</param>
	/// <param name="y">An <see cref="ReceiptNumberId"/> instance to compare to <paramref name="x"/>.</param>
	/// <returns>true when <paramref name="x"/> is not equal to <paramref name="y"/>; otherwise, false.</returns>
	public static bool operator !=(ReceiptNumberId x, ReceiptNumberId y) => !Equals(x, y);

	/// <inheritdoc/>
	public override string ToString()
	{
		// Output order is year, month, number, joined by Text.Separator.
		return $"{Year}{Text.Separator}{Month}{Text.Separator}{Number}";
	}
}
