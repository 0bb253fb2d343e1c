/*
 * Connection states, including transitional ones; Disconnected is the default value of the enum.
 */
namespace CyroRex.WebSockets;

public enum WebSocketState
{
	Disconnected,
	Connected,
	Connecting,
	Reconnecting,
	Disconnecting,
}
