/*
 * Holds receipt lookup criteria: a required cash register code plus an optional id, external id
 * and receipt number. The register code can be combined with the receipt number into a receipt
 * identifier. Properties are init-only, so variants are built with with-expressions.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text;
using WellaLio;
using WellaLio.Core.Data;

namespace Conversions;
internal record ReceiptFilter
{
	private readonly ORPCode _cashRegisterCode;
	private readonly Guid? _id;
	private readonly ID? _externalId;
	private readonly ReceiptNumberId? _receiptNumberId;

	public ReceiptFilter(ORPCode cashRegisterCode)
	{
		this.CashRegisterCode = cashRegisterCode;
	}

	public ORPCode CashRegisterCode
	{
		get => _cashRegisterCode;
		init => _cashRegisterCode = value;
	}

	public Guid? Id
	{
		get => _id;
		init => _id = value;
	}

	public ID? ExternalId
	{
		get => _externalId;
		init => _externalId = value;
	}

	public ReceiptNumberId? ReceiptNumberId
	{
		get => _receiptNumberId;
		init => _receiptNumberId = value;
	}

	/// <summary>
	/// Succeeds only when a receipt number is set, pairing it with the cash register code;
	/// otherwise the out value is null and the method returns false.
	/// </summary>
	public bool TryGetReceiptId([NotNullWhen(true)] out ReceiptId? receiptId)
	{
		receiptId = ReceiptNumberId.HasValue ? new ReceiptId(CashRegisterCode, ReceiptNumberId.Value) : null;
		return receiptId is not null;
	}

	#region Formatting

	public override string ToString()
	{
		var result = new StringBuilder();

		result.Append($"{nameof(SingleReceiptRegistrationFilter)} {{ ");

		// AppendMembers returns true after writing the members, so a space separates them from the
		// closing brace.
		if (this.AppendMembers(result))
		{
			result.Append(' ');
		}

		result.Append('}');

		return result.ToString();
	}

	protected virtual bool AppendMembers(StringBuilder stringBuilder)
	{
		stringBuilder.Append($"{nameof(CashRegisterCode)} = {CashRegisterCode}");
		stringBuilder.Append($", {nameof(Id)} = {Id}");
		stringBuilder.Append($", {nameof(ExternalId)} = {ExternalId}");
		stringBuilder.Append($", {nameof(ReceiptNumberId)} = {ReceiptNumberId}");

		return true;
	}

	#endregion Formatting
}
