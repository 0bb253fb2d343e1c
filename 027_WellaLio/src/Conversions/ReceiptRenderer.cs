namespace Conversions;

internal abstract class ReceiptRenderer<T>
{
}
