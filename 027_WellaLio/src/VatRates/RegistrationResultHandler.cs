namespace VatRates;

internal sealed class RegistrationResultHandler
{
}
