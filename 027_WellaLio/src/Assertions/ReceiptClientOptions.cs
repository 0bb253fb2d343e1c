namespace Assertions;

internal sealed class ReceiptClientOptions
{
}
