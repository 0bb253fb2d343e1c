namespace WellaLio;

public readonly struct DateTimeRange
{
}
