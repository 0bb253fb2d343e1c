namespace WellaLio;

internal readonly struct DateTimeRange
{
}
