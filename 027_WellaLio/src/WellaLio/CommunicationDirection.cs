namespace WellaLio;

/// <summary>
/// The direction of an external communication recorded in the storage: received by or sent from this client.
/// </summary>
public enum CommunicationDirection
{
    Inbound,
    Outbound,
}
