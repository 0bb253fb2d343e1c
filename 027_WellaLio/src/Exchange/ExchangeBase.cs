namespace Exchange;

internal abstract class ExchangeBase
{
}
