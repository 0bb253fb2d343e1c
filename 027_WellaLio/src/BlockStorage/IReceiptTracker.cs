namespace BlockStorage;

internal interface IReceiptTracker
{
}
