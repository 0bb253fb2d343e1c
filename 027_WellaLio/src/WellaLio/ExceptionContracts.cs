namespace WellaLio;

internal sealed class ExceptionContracts
{
}
