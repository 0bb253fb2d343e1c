namespace CashRegisterCache;

internal interface IRegisterChangeTokenSource
{
}
