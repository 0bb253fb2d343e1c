namespace BlockStorage;

internal abstract class ReceiptRecordBase
{
}
