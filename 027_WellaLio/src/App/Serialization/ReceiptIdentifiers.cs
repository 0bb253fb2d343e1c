using Keys;

using Messages;

using WellaLio;

using VatRates;
using WellaLio.Core.Data;

namespace App.Serialization;

/// <summary>
/// Creates receipt identifiers.
/// </summary>
internal sealed class ReceiptIdentifiers
{
    /// <summary>
    /// Creates a new <see cref="NonEmptyString"/> instance using the receipt id of the registration result.
    /// </summary>
    /// <param name="result">The registration result.</param>
    /// <returns>An instance of <see cref="NonEmptyString"/>.</returns>
    public static NonEmptyString FromResult(ReceiptRegistrationResult result) => new((string)result.ReceiptData.Id);

    /// <summary>
    /// The identifier is built from the request's receipt data, not from a registration result.
    /// </summary>
    public static NonEmptyString FromRequest(ReceiptRegistrationRequest request) => FromReceipt(request.Data);

    public static NonEmptyString FromReceipt(ReceiptRegistrationRequestReceipt receipt) =>
        FromParts(receipt.OKP, receipt.CashRegisterCode, receipt.CreateDate, receipt.ReceiptNumber, receipt.Amount);

    /// <summary>
    /// Joins OKP, cash register code, formatted creation date, receipt number and amount, in that
    /// fixed order, with a separator; changing the order changes every identifier.
    /// </summary>
    public static NonEmptyString FromParts(
        OKP okp,
        ORPCode cashRegisterCode,
        DateTimeOffset createDate,
        ReceiptNumber receiptNumber,
        Amount amount)
    {
        // Only OKP and the cash register code are checked for null here.
        if (okp is null)
        {
            throw new ArgumentNullException(nameof(okp));
        }

        if (cashRegisterCode is null)
        {
            throw new ArgumentNullException(nameof(cashRegisterCode));
        }

        return new NonEmptyString(string.Join(
            Strings.Cu(),
            new object[] { okp, cashRegisterCode, createDate.ToInvariantString(Strings.jG()), receiptNumber, amount }));
    }
}
