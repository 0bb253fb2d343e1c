namespace CashRegisterCache;

internal readonly struct SymmetricKey
{
}
