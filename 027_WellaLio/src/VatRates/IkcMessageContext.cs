namespace VatRates;

internal sealed class IkcMessageContext<T>
{
}
