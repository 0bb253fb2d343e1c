namespace WellaLio.Core.Tests;

public class ReceiptRecordTests
{
    [Fact]
    public void RequiredUnprocessedRequestsSignatureIsReadBackAsStored()
    {
        // The stored entry header as the Swissbit storage writes it, with the fingerprint of the unprocessed requests.
        var record = Internals.New("BlockStorage.ReceiptRecord");
        Internals.Set(record, "UnprocessedRequestsSignature", "3F2A9C01");

        Assert.Equal("3F2A9C01", Internals.Call(record, "GetUnprocessedRequestsSignature"));
    }
}
