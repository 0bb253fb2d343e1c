namespace WellaLio;

/// <summary>
/// Represents a payment in a specific amount of Euros.
/// This value should not be negative in ordinary receipts.
/// </summary>
public sealed class ReceiptPayment : IComparable<ReceiptPayment>, IComparable
{
	/// <summary>
	/// Creates a new instance from specified values.
	/// </summary>
	/// <param name="name">Name of the payment.</param>
	/// <param name="amount">An amount of the payment in Euros.</param>
	/// <exception cref="ArgumentNullException"></exception>
	public ReceiptPayment(ReceiptPaymentName name, Amount amount)
	{
		// The name is required; amount is stored without a check.
		Name = name ?? throw new ArgumentNullException(nameof(name));
		Amount = amount;
	}

	/// <summary>
	/// Name of the payment.
	/// </summary>
	public ReceiptPaymentName Name { get; }

	/// <summary>
	/// An amount of the payment in Euros.
	/// </summary>
	public Amount Amount { get; }

	/// <inheritdoc/>
	public override int GetHashCode()
	{
		const int p = 16777619;
		int hash = unchecked((int)2166136261);

		// Name is never null after construction, so the ?? fallback does not apply.
		hash = (hash * p) ^ Name?.GetHashCode() ?? 0;
		hash = (hash * p) ^ Amount.GetHashCode();

		return hash;
	}

	/// <inheritdoc/>
	public override bool Equals(object obj) => Equals(obj as ReceiptPayment);
	/// <inheritdoc/>
	public bool Equals(ReceiptPayment other) => Equals(this, other);
	/// <summary>
	/// Determines whether <paramref name="x"/> is equal to <paramref name="y"/> or not.
	/// </summary>
	/// <param name="x">An <see cref="ReceiptPayment"/> instance to compare to <paramref name="y"/>.</param>
	/// <param name="y">An <see cref="ReceiptPayment"/> instance to compare to <paramref name="x"/>.</param>
	/// <returns>true when <paramref name="x"/> is equal to <paramref name="y"/>; otherwise, false.</returns>
	public static bool Equals(ReceiptPayment x, ReceiptPayment y)
	{
		// Two null payments are equal; a single null one is not.
		if (ReferenceEquals(x, y)) return true;
		if (x is null || y is null) return false;

		return (x.Name == y.Name) && (x.Amount == y.Amount);
	}

	/// <summary>
	/// Determines whether <paramref name="x"/> is equal to <paramref name="y"/> or not.
	/// </summary>
	/// <param name="x">An <see cref="ReceiptPayment"/> instance to compare to <paramref name="y"/>.</param>
	/// <param name="y">An <see cref="ReceiptPayment"/> instance to compare to <paramref name="x"/>.</param>
	/// <returns>true when <paramref name="x"/> is equal to <paramref name="y"/>; otherwise, false.</returns>
	public static bool operator ==(ReceiptPayment x, ReceiptPayment y) => Equals(x, y);
	/// <summary>
	/// Determines whether <paramref name="x"/> is equal to <paramref name="y"/> or not.
	/// </summary>
	/// <param name="x">An <see cref="ReceiptPayment"/> instance to compare to <paramref name="y"/>.</param>
	/// <param name="y">An <see cref="ReceiptPayment"/> instance to compare to <paramref name="x"/>.</param>
	/// <returns>true when <paramref name="x"/> is not equal to <paramref name="y"/>; otherwise, false.</returns>
	public static bool operator !=(ReceiptPayment x, ReceiptPayment y) => !Equals(x, y);

	/// <summary>
	/// Only Name is cloned; Amount is reused.
	/// </summary>
	internal ReceiptPayment Copy() => new (Name.DeepClone(), Amount);

	/// <inheritdoc/>
	public int CompareTo(object obj)
	{
		// A null argument does not match the pattern either, so it raises ArgumentException.
		if (obj is ReceiptPayment payment) return CompareTo(payment);
		throw new ArgumentException("Object is not a ReceiptPayment.", nameof(obj));
	}
	/// <inheritdoc/>
	public int CompareTo(ReceiptPayment other)
	{
		if (other is null) throw new ArgumentNullException(nameof(other));

		// Orders by name, then amount; ReceiptPayments.Equals sorts by this order.
		int result = Name.CompareTo(other.Name);
		if (result != 0) return result;

		return Amount.CompareTo(other.Amount);
	}
}
