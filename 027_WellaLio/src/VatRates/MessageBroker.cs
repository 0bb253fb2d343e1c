namespace VatRates;

internal sealed class MessageBroker
{
}
