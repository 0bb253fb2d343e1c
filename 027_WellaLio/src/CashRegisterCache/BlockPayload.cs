namespace CashRegisterCache;

internal sealed class BlockPayload
{
}
