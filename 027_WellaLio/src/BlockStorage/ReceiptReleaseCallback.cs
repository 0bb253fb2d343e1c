namespace BlockStorage;

internal sealed class ReceiptReleaseCallback
{
}
