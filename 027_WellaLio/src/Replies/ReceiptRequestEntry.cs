namespace Replies;

internal readonly struct ReceiptRequestEntry
{
}
