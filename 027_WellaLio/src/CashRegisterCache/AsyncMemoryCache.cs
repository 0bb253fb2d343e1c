namespace CashRegisterCache;

internal sealed class AsyncMemoryCache
{
}
