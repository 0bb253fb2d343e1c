namespace CashRegisterCache;

internal sealed class MacResult
{
}
