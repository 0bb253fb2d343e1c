namespace WellaLio;

/// <summary>
/// Represents a collection of <see cref="ReceiptItem"/> items that constitute a receipt data.
/// The maximum number of items is <see cref="MaxItemsCount"/>.
/// </summary>
public sealed class ReceiptItems : List<ReceiptItem>, IEquatable<ReceiptItems>, IDeepCloneable<ReceiptItems>
{
	/// <summary>
	/// Specifies the maximum allowed number of items in a single receipt.
	/// </summary>
	public const int MaxItemsCount = 500;

	/// <summary>
	/// Creates a new empty instance of <see cref="ReceiptItems"/> class.
	/// </summary>
	public ReceiptItems() : this(Array.Empty<ReceiptItem>())
	{ }

	/// <summary>
	/// Creates a new instance from specified <paramref name="list"/> of items.
	/// </summary>
	/// <param name="list">Source of the copying.</param>
	/// <exception cref="ArgumentNullException">When <paramref name="list"/> is null.</exception>
	public ReceiptItems(IEnumerable<ReceiptItem> list) : base(MaxItemsCount)
	{
		// The base call only reserves capacity for MaxItemsCount items; AddRange throws
		// ArgumentNullException for a null list and does not limit the count.
		AddRange(list);
	}

	/// <summary>
	/// Creates a new instance from specified <paramref name="list"/> of items.
	/// </summary>
	/// <param name="list">Source of the copying.</param>
	/// <exception cref="ArgumentNullException">When <paramref name="list"/> is null.</exception>
	public ReceiptItems(IList<ReceiptItem> list) : base(MaxItemsCount)
	{
		// Chosen over the IEnumerable overload for arrays and lists, which covers Create,
		// DeepClone and the parameterless constructor.
		AddRange(list);
	}

	/// <inheritdoc/>
	public override int GetHashCode()
	{
		// 16777619 and 2166136261 are the 32-bit FNV prime and offset basis; the scaled item hashes
		// are summed so item order does not matter, relying on unchecked integer wraparound.
		const int p = 16777619;
		int hash = unchecked((int)2166136261);

		for (int i = 0; i < Count; i++)
			hash = unchecked(hash + p * (this[i]?.GetHashCode() ?? 0));

		return hash;
	}

	/// <inheritdoc/>
	public override bool Equals(object obj) => Equals(obj as ReceiptItems);
	/// <inheritdoc/>
	public bool Equals(ReceiptItems other) => Equals(this, other);
	/// <summary>
	/// Determines whether two collections have the same items in the same order.
	/// </summary>
	/// <param name="x">An <see cref="ReceiptItems"/> instance to compare to y.</param>
	/// <param name="y">An <see cref="ReceiptItems"/> instance to compare to x.</param>
	/// <returns>true if the two source sequences are of equal length and their corresponding elements are equal according to the default equality comparer for their type; otherwise, false.</returns>
	public static bool Equals(ReceiptItems x, ReceiptItems y) => Equals((IEnumerable<ReceiptItem>)x, (IEnumerable<ReceiptItem>)y);
	/// <summary>
	/// Determines whether two sequences have the same items in the same order.
	/// </summary>
	/// <param name="x">An <see cref="IEnumerable{T}"/> to compare to y.</param>
	/// <param name="y">An <see cref="IEnumerable{T}"/> to compare to x.</param>
	/// <returns>true if the two source sequences are of equal length and their corresponding elements are equal according to the default equality comparer for their type; otherwise, false.</returns>
	public static bool Equals(IEnumerable<ReceiptItem> x, IEnumerable<ReceiptItem> y)
	{
		// Two null collections are equal; a single null one is not.
		if (ReferenceEquals(x, y)) return true;
		if (x == null || y == null) return false;

		// Both sides are sorted with ReceiptItem.CompareTo before comparing, so [A, B] equals [B,
		// A], but duplicates still count: [A, A, B] does not equal [A, B].
		return x.OrderBy(s => s).SequenceEqual(y.OrderBy(s => s));
	}
	/// <summary>
	/// Determines whether two sequences are both <see langword="null"/> or have the same items in the same order.
	/// </summary>
	/// <param name="x">An <see cref="ReceiptItems"/> to compare to y.</param>
	/// <param name="y">An <see cref="ReceiptItems"/> to compare to x.</param>
	/// <returns>true if the two source sequences are of equal length and their corresponding elements are equal according to the default equality comparer for their type; otherwise, false.</returns>
	public static bool SequenceEqual(ReceiptItems x, ReceiptItems y) => SequenceEqual((IEnumerable<ReceiptItem>)x, (IEnumerable<ReceiptItem>)y);
	/// <summary>
	/// Determines whether two sequences are both <see langword="null"/> or have the same items in the same order.
	/// </summary>
	/// <param name="x">An <see cref="IEnumerable{T}"/> to compare to y.</param>
	/// <param name="y">An <see cref="IEnumerable{T}"/> to compare to x.</param>
	/// <returns>true if the two source sequences are of equal length and their corresponding elements are equal according to the default equality comparer for their type; otherwise, false.</returns>
	public static bool SequenceEqual(IEnumerable<ReceiptItem> x, IEnumerable<ReceiptItem> y)
	{
		// Same null handling as Equals.
		if (ReferenceEquals(x, y)) return true;
		if (x == null || y == null) return false;

		// Order-sensitive counterpart of Equals: [A, B] does not equal [B, A]; elements are
		// compared with ReceiptItem.Equals.
		return x.SequenceEqual(y);
	}

	/// <summary>
	/// Computes total <see cref="Amount"/> by combining <see cref="ReceiptItem.Price"/> of all items.
	/// </summary>
	/// <returns>Total amount of these items.</returns>
	public Amount GetTotalAmount() => IEnumerableExtensions.GetTotalAmount(this);

	/// <inheritdoc/>
	public ReceiptItems DeepClone() => new (this.Select(s => s.Copy()).ToList());
	/// <summary>
	/// Returns the typed DeepClone result, which builds each element with ReceiptItem.Copy.
	/// </summary>
	object IDeepCloneable.DeepClone() => DeepClone();

	/// <summary>
	/// Creates a new <see cref="ReceiptItems"/> having the specified values.
	/// </summary>
	/// <param name="items">An array of <see cref="ReceiptItem"/> values used to create new <see cref="ReceiptItems"/>.</param>
	/// <returns>Created instance.</returns>
	public static ReceiptItems Create(params ReceiptItem[] items) => new (items);
}
