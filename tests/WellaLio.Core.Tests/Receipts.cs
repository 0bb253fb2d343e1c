using WellaLio;
using WellaLio.Core.Data;

namespace WellaLio.Core.Tests;

/// <summary>A cash deposit receipt (no items, no VAT) as a client registers it.</summary>
internal static class Receipts
{
    /// <summary>
    /// Other tests use the code ending in 2 as a second, different register.
    /// </summary>
    internal const string CashRegisterCode = "88812345678900001";
    /// <summary>
    /// This falls in March 2024, the year and month the tests' receipt ids expect.
    /// </summary>
    internal static readonly DateTimeOffset Issued = new(2024, 3, 15, 10, 30, 0, TimeSpan.FromHours(1));

    internal static ReceiptRegistrationRequestReceiptData Deposit(uint number = 1) => new()
    {
        ReceiptType = ReceiptType.Deposit,
        Amount = 25.50m,
        RoundingAmount = 0m,
        IssueDate = Issued,
        CreateDate = Issued,
        ReceiptNumber = number,
        DIC = new DistinguishedNameParts("2020123456"),
        CashRegisterCode = new ORPCode(CashRegisterCode),
    };

    internal static ReceiptRegistrationRequest Request(ReceiptRegistrationRequestReceiptData data)
    {
        // Every request gets a fresh UUID, so two requests built here never share one.
        var uuid = Guid.NewGuid();
        var header = new ReceiptRegistrationRequestHeader(Issued, null, uuid, false);
        return new ReceiptRegistrationRequest(Guid.NewGuid(), header, new ReceiptRegistrationRequestReceipt(data));
    }
}
