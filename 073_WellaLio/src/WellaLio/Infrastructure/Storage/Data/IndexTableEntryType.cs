namespace WellaLio.Infrastructure.Storage.Data;

internal enum IndexTableEntryType
{
    Backup,
    Certificate,
    Identity,
    LocationRequest,
    LocationResponse,
    ReceiptRequest,
    ReceiptResponse,
}
