using WellaLio;
using WellaLio.Core.Data;

namespace WellaLio.Core.Tests;

public class InMemoryStorageTests
{
    private static readonly ORPCode Code = new(Receipts.CashRegisterCode);
    /// <summary>
    /// Number 5 in March 2024 matches the deposit that Receipts builds with number 5 and its issue
    /// date.
    /// </summary>
    private static readonly ReceiptId ReceiptNo5 = new(Code, (Year)2024, (Month)3, (ReceiptNumber)5u);

    // The in-memory storage model as the client's record repository holds it (its factory seeds a test
    // identity made of hidden strings, so the storage is taken empty).
    private static object Storage() => Internals.New("GarleLia.Results.InMemoryRecordStorage");

    private static ReceiptRegistrationRequestRecord RequestOf(object? exchange) => ((ReceiptRegistrationRecordExchange)exchange!).RequestRecord;

    [Fact]
    public void StoredReceiptRegistrationIsReadBack()
    {
        var storage = Storage();
        var added = new List<object>();
        // The handler is attached before storing, so it records every request the storage reports.
        storage.GetType().GetEvent("RegistrationRequestChanged")!.AddEventHandler(storage, new EventHandler<RegistrationRequestRecord>((_, r) => added.Add(r)));
        var record = new ReceiptRegistrationRequestRecord(Receipts.Request(Receipts.Deposit(number: 5)), "<RegisterReceiptRequest/>");

        Internals.Call(storage, "StoreReceiptRequest", record);

        // The id found for the register is the one of the receipt just stored.
        Assert.Equal(ReceiptNo5, Internals.Call(storage, "FindReceiptId", Code));
        Assert.Same(record, RequestOf(Internals.Call(storage, "FindReceiptExchange", ReceiptNo5)));
        Assert.Equal(new object[] { record }, added);
        // A register with no stored receipt yields null.
        Assert.Null(Internals.Call(storage, "FindReceiptId", new ORPCode("88812345678900002")));
    }

    [Fact]
    public void ResendReplacesTheFirstSendingInTheExchange()
    {
        var storage = Storage();
        var first = Receipts.Request(Receipts.Deposit(number: 5));
        // The resend carries the first sending's UUID and a later time, so it belongs to the same
        // exchange.
        var resendHeader = new ReceiptRegistrationRequestHeader(Receipts.Issued.AddMinutes(5), 2, null, first.Header.UUID, Guid.NewGuid(), false);
        var resend = new ReceiptRegistrationRequest(first.Id, resendHeader, first.Data);

        Internals.Call(storage, "StoreReceiptRequest", new ReceiptRegistrationRequestRecord(first, "<first/>"));
        Internals.Call(storage, "StoreReceiptRequest", new ReceiptRegistrationRequestRecord(resend, "<resend/>"));

        var kept = RequestOf(Internals.Call(storage, "FindReceiptExchange", ReceiptNo5));
        // The later sending takes the place of the first one in the exchange.
        Assert.Same(resend, kept.Request);
    }

    [Fact]
    public void ReceiptRegistrationCountLeavesLocationRegistrationsOut()
    {
        var storage = Storage();
        // A location registration is stored alongside the receipt, and it must stay out of the
        // receipt count.
        var location = new LocationRegistrationRequestLocation(Receipts.Issued, new DistinguishedNameParts("2020123456"), Code, new Location(new GeoCoordinates(17.1m, 48.1m)));
        var locationRequest = new LocationRegistrationRequest(Guid.NewGuid(), new LocationRegistrationRequestHeader(Receipts.Issued, null, Guid.NewGuid()), location);
        Internals.Call(storage, "StoreLocationRequest", new LocationRegistrationRequestRecord(locationRequest, "<RegisterLocationRequest/>"));
        Internals.Call(storage, "StoreReceiptRequest", new ReceiptRegistrationRequestRecord(Receipts.Request(Receipts.Deposit(number: 5)), "<RegisterReceiptRequest/>"));

        var counted = (QueryCountResult)Internals.Call(storage, "CountReceiptRegistrations", new RegistrationQuery())!;

        Assert.Equal(1, counted.TotalCount);
    }
}
