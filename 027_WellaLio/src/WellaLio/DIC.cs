namespace WellaLio;

public readonly struct DIC
{
}
