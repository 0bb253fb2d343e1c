namespace CashRegisterCache;

internal interface IKeyedCipher
{
}
