namespace VatRates;

internal sealed class RegistrationRequestHandler<T1, T2>
{
}
