namespace WellaLio;

public sealed class CommunicationDirection
{
}
