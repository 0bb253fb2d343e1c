namespace WellaLio;

/// <summary>
/// Represents a collection of <see cref="ReceiptPayment"/> items that constitute the payments part of a receipt data.
/// The maximum number of items is <see cref="MaxItemsCount"/>.
/// </summary>
public sealed class ReceiptPayments : List<ReceiptPayment>, IDeepCloneable<ReceiptPayments>
{
	/// <summary>
	/// Specifies the maximum allowed number of items in a single receipt.
	/// </summary>
	public const int MaxItemsCount = 500;

	/// <summary>
	/// Creates a new empty instance of the class.
	/// </summary>
	public ReceiptPayments() : base(MaxItemsCount)
	{ }

	/// <summary>
	/// Creates a new instance from specified <paramref name="collection"/>.
	/// </summary>
	/// <param name="collection">Source of the copying.</param>
	/// <exception cref="ArgumentNullException">When <paramref name="collection"/> is null.</exception>
	/// <exception cref="ArgumentException">When <paramref name="collection"/> does not contain valid list of items. <i>See: <see cref="IsValid(IEnumerable{ReceiptPayment})"/></i>.</exception>
	public ReceiptPayments(IEnumerable<ReceiptPayment> collection) : base(MaxItemsCount)
	{
		// The collection is enumerated twice, once by IsValid to count it and once by AddRange to
		// copy it.
		if (collection == null) throw new ArgumentNullException(nameof(collection));
		AssertValidCollection(collection);
		AddRange(collection);
	}

	private static void AssertValidCollection(IEnumerable<ReceiptPayment> collection)
	{
		if (!IsValid(collection)) throw new ArgumentException("Count must be greater than zero and less than maximum value", nameof(collection));
	}

	/// <summary>
	/// Checks whether <paramref name="collection"/> meets the validtion requirements, including the count limit.
	/// </summary>
	/// <param name="collection">Checked collection.</param>
	/// <returns>true if valid; otherwise, false.</returns>
	public static bool IsValid(IEnumerable<ReceiptPayment> collection)
	{
		// The count must be strictly below MaxItemsCount: 499 payments pass, 500 do not; null
		// fails and an empty collection passes.
		return (collection != null) && (collection.Count() < MaxItemsCount);
	}

	/// <inheritdoc/>
	public override int GetHashCode()
	{
		// 16777619 and 2166136261 are the 32-bit FNV prime and offset basis; the scaled item hashes
		// are summed so payment order does not matter, relying on unchecked integer wraparound.
		const int p = 16777619;
		int hash = unchecked((int)2166136261);

		for (int i = 0; i < Count; i++)
			hash = unchecked(hash + p * (this[i]?.GetHashCode() ?? 0));

		return hash;
	}

	/// <inheritdoc/>
	public override bool Equals(object obj) => Equals(obj as ReceiptPayments);
	/// <inheritdoc/>
	public bool Equals(ReceiptPayments other) => Equals(this, other);
	/// <summary>
	/// Determines whether two collections have the same items in the same order.
	/// </summary>
	/// <param name="x">An <see cref="ReceiptPayments"/> instance to compare to y.</param>
	/// <param name="y">An <see cref="ReceiptPayments"/> instance to compare to x.</param>
	/// <returns>true if the two source sequences are of equal length and their corresponding elements are equal according to the default equality comparer for their type; otherwise, false.</returns>
	public static bool Equals(ReceiptPayments x, ReceiptPayments y) => Equals((IEnumerable<ReceiptPayment>)x, (IEnumerable<ReceiptPayment>)y);
	/// <summary>
	/// Determines whether two sequences are both <see langword="null"/> or have the same items in the same order.
	/// </summary>
	/// <param name="x">An <see cref="ReceiptPayments"/> to compare to y.</param>
	/// <param name="y">An <see cref="ReceiptPayments"/> to compare to x.</param>
	/// <returns>true if the two source sequences are of equal length and their corresponding elements are equal according to the default equality comparer for their type; otherwise, false.</returns>
	public static bool SequenceEqual(ReceiptPayments x, ReceiptPayments y) => SequenceEqual((IEnumerable<ReceiptPayment>)x, (IEnumerable<ReceiptPayment>)y);
	/// <summary>
	/// Determines whether two collections have the same items in the same order.
	/// </summary>
	/// <param name="x">An <see cref="IEnumerable{T}"/> to compare to y.</param>
	/// <param name="y">An <see cref="IEnumerable{T}"/> to compare to x.</param>
	/// <returns>true if the two source sequences are of equal length and their corresponding elements are equal according to the default equality comparer for their type; otherwise, false.</returns>
	public static bool Equals(IEnumerable<ReceiptPayment> x, IEnumerable<ReceiptPayment> y)
	{
		// Two null collections are equal; a single null one is not.
		if (ReferenceEquals(x, y)) return true;
		if (x == null || y == null) return false;

		// Both sides are sorted with ReceiptPayment.CompareTo, so payment order does not matter
		// but duplicates do.
		return x.OrderBy(s => s).SequenceEqual(y.OrderBy(s => s));
	}
	/// <summary>
	/// Determines whether two sequences are both <see langword="null"/> or have the same items in the same order.
	/// </summary>
	/// <param name="x">An <see cref="ReceiptPayments"/> to compare to y.</param>
	/// <param name="y">An <see cref="ReceiptPayments"/> to compare to x.</param>
	/// <returns>true if the two source sequences are of equal length and their corresponding elements are equal according to the default equality comparer for their type; otherwise, false.</returns>
	public static bool SequenceEqual(IEnumerable<ReceiptPayment> x, IEnumerable<ReceiptPayment> y)
	{
		// Same null handling as Equals.
		if (ReferenceEquals(x, y)) return true;
		if (x == null || y == null) return false;

		// Order-sensitive: the same payments in another order are not equal.
		return x.SequenceEqual(y);
	}

	/// <inheritdoc/>
	public ReceiptPayments DeepClone() => new (this.Select(s => s.Copy()).ToList());
	/// <summary>
	/// The typed DeepClone goes through the validating constructor, so it throws ArgumentException
	/// when the list holds MaxItemsCount or more payments.
	/// </summary>
	object IDeepCloneable.DeepClone() => DeepClone();

	/// <summary>
	/// Creates a new <see cref="ReceiptPayments"/> having the specified values.
	/// </summary>
	/// <param name="payments">An array of <see cref="ReceiptPayment"/> values used to create new <see cref="ReceiptPayments"/>.</param>
	/// <returns>Created instance.</returns>
	public static ReceiptPayments Create(params ReceiptPayment[] payments) => new (payments);
}
