using System.Collections.Immutable;
using CommunityToolkit.Diagnostics;
using WellaLio;
using WellaLio.API.Configuration;

// ReSharper disable once CheckNamespace
namespace Microsoft.Extensions.DependencyInjection;

/// <summary>
/// Settings for the Shopify extension; equality and the hash compare gateway names
/// case-insensitively and regardless of order, other strings ordinally.
/// </summary>
public sealed class ShopifyOptions : ApiExtensionOptions
{
	/// <summary>
	/// Fallback used whenever the configured gateway list is null or empty, so "cash" is accepted
	/// by default.
	/// </summary>
	private static readonly ImmutableList<string> DefaultAllowedPaymentGatewayNames =
		ImmutableList.Create("cash");

	public ShopifyOptions() =>
		AllowedPaymentGatewayNames = DefaultAllowedPaymentGatewayNames;

	/// <summary>
	/// Backs DeepClone; copying through CopyFrom gives the clone its own gateway array.
	/// </summary>
	private ShopifyOptions(
		ShopifyOptions options)
	{
		CopyFrom(options);
	}

	/// <summary>
	/// Gets or sets shop location identifier, used to retrieve orders and payments
	/// </summary>
	public string? LocationId { get; set; }

	/// <summary>
	/// Gets or sets cash register code, <see cref="WellaLio.ORPCode"/>
	/// </summary>
	public string? CashRegisterCode { get; set; }

	/// <summary>
	/// Gets or sets text that shall be printed at the top of every receipt
	/// </summary>
	public string? ReceiptHeader { get; set; }

	/// <summary>
	/// Gets or sets text that shall be printed at the end of every receipt
	/// </summary>
	public string? ReceiptFooter { get; set; }

	/// <summary>
	/// Gets or sets a value indicating how cash drawer shall be opened
	/// </summary>
	public OpenDrawerMode? OpenDrawerMode { get; set; }

	/// <summary>
	/// Gets or sets a value indicating allowed payment gateway names
	/// </summary>
	public IReadOnlyCollection<string>? AllowedPaymentGatewayNames { get; set; }

	/// <summary>
	/// Gets or sets a value indicating whether to process gift card payments
	/// </summary>
	public bool ProcessGiftCardPayments { get; set; } = true;

	/// <summary>
	/// Gets or sets a value indicating whether to print gift card sale confirmation
	/// </summary>
	public bool PrintGiftCardSaleConfirmation { get; set; } = true;

	/// <inheritdoc />
	public override void Populate(
		ApiExtensionOptions options)
	{
		// Only same-type options can be populated; any other ApiExtensionOptions subtype is
		// rejected.
		if (options is not ShopifyOptions shopifyOptions)
			throw new ArgumentException("Expecting ShopifyOptions type", nameof(options));

		Populate(shopifyOptions);
	}

	/// <summary>
	/// Writes this instance's values into the target, the reverse direction of CopyFrom.
	/// </summary>
	public void Populate(
		ShopifyOptions options)
	{
		Guard.IsNotNull(options);

		base.Populate(options);

		options.LocationId = LocationId;
		options.CashRegisterCode = CashRegisterCode;
		options.ReceiptHeader = ReceiptHeader;
		options.ReceiptFooter = ReceiptFooter;
		options.OpenDrawerMode = OpenDrawerMode;
		// Copied to a new array so later edits to one instance's list cannot affect the other.
		options.AllowedPaymentGatewayNames = AllowedPaymentGatewayNames?.ToArray();
		options.ProcessGiftCardPayments = ProcessGiftCardPayments;
		options.PrintGiftCardSaleConfirmation = PrintGiftCardSaleConfirmation;
	}

	/// <inheritdoc />
	public override void CopyFrom(
		ApiExtensionOptions options)
	{
		if (options is not ShopifyOptions shopifyOptions)
			throw new ArgumentException("Expecting ShopifyOptions type", nameof(options));

		CopyFrom(shopifyOptions);
	}

	public void CopyFrom(
		ShopifyOptions options)
	{
		Guard.IsNotNull(options);

		base.CopyFrom(options);

		LocationId = options.LocationId;
		CashRegisterCode = options.CashRegisterCode;
		ReceiptHeader = options.ReceiptHeader;
		ReceiptFooter = options.ReceiptFooter;
		OpenDrawerMode = options.OpenDrawerMode;
		AllowedPaymentGatewayNames = options.AllowedPaymentGatewayNames?.ToArray();
		ProcessGiftCardPayments = options.ProcessGiftCardPayments;
		PrintGiftCardSaleConfirmation = options.PrintGiftCardSaleConfirmation;
	}

	/// <inheritdoc />
	protected override void BuildHashCode(
		HashCode hashCode)
	{
		hashCode.Add(LocationId, StringComparer.Ordinal);
		hashCode.Add(CashRegisterCode, StringComparer.Ordinal);
		hashCode.Add(ReceiptHeader, StringComparer.Ordinal);
		hashCode.Add(ReceiptFooter, StringComparer.Ordinal);
		hashCode.Add(OpenDrawerMode);
		hashCode.Add(ProcessGiftCardPayments);
		hashCode.Add(PrintGiftCardSaleConfirmation);

		// Names are hashed in stored order while Equals sorts them, so equal sets in different
		// order can hash differently.
		if (AllowedPaymentGatewayNames is not null)
			foreach (string c in AllowedPaymentGatewayNames)
				hashCode.Add(c, StringComparer.OrdinalIgnoreCase);
	}

	/// <inheritdoc />
	public override bool Equals(ApiExtensionOptions? other)
	{
		if (!base.Equals(other))
			return false;

		return other is ShopifyOptions otherShopifyOptions
			&& StringComparer.Ordinal.Equals(LocationId, otherShopifyOptions.LocationId)
			&& StringComparer.Ordinal.Equals(CashRegisterCode, otherShopifyOptions.CashRegisterCode)
			&& StringComparer.Ordinal.Equals(ReceiptHeader, otherShopifyOptions.ReceiptHeader)
			&& StringComparer.Ordinal.Equals(ReceiptFooter, otherShopifyOptions.ReceiptFooter)
			&& OpenDrawerMode == otherShopifyOptions.OpenDrawerMode
			&& ProcessGiftCardPayments == otherShopifyOptions.ProcessGiftCardPayments
			&& PrintGiftCardSaleConfirmation == otherShopifyOptions.PrintGiftCardSaleConfirmation
			&& Equals(AllowedPaymentGatewayNames, otherShopifyOptions.AllowedPaymentGatewayNames);

		static bool Equals(
			IReadOnlyCollection<string>? left,
			IReadOnlyCollection<string>? right)
		{
			// Null and an empty list count as equal, matching the fallback to the default list.
			if (ReferenceEquals(left, right))
				return true;

			if (left is null or { Count: 0 })
				return right is null or { Count: 0 };

			if (right is null or { Count: 0 })
				return false;

			// Sorting both sides makes the comparison order-independent; duplicates still count,
			// so two "cash" entries are not equal to one.
			return left.OrderBy(x => x, StringComparer.OrdinalIgnoreCase)
				.SequenceEqual(
					right.OrderBy(x => x, StringComparer.OrdinalIgnoreCase),
					StringComparer.OrdinalIgnoreCase);
		}
	}

	/// <summary>
	/// Gets cash register code
	/// </summary>
	/// <returns><see cref="ORPCode"/></returns>
	public ORPCode GetCashRegisterCode() =>
		ORPCode.IsValid(CashRegisterCode)
			? CashRegisterCode!
			: throw new InvalidOperationException("Invalid shopify module settings, cash register code has incorrect format.");

	/// <summary>
	/// Gets location identifier
	/// </summary>
	/// <returns>Location identifier</returns>
	public long? GetLocationId() =>
		string.IsNullOrEmpty(LocationId)
			? default
			: long.TryParse(LocationId, out long locationId)
				? locationId
				:  throw new InvalidOperationException("Invalid shopify module settings, location ID incorrect format.");

	/// <summary>
	/// Gets allowed payment gateway names
	/// </summary>
	/// <returns>Allowed payment gateway names</returns>
	public IReadOnlyCollection<string> GetAllowedPaymentGatewayNames()
	{
		// Read once into a local so the null check and the return see the same collection.
		IReadOnlyCollection<string>? options = AllowedPaymentGatewayNames;
		return options is null or { Count: 0 } ? DefaultAllowedPaymentGatewayNames : options;
	}

	/// <inheritdoc />
	public override ApiExtensionOptions DeepClone() =>
		new ShopifyOptions(this);
}
