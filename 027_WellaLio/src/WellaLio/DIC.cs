namespace WellaLio;

internal readonly struct DIC
{
}
