namespace WellaLio;

internal sealed class CommunicationDirection
{
}
