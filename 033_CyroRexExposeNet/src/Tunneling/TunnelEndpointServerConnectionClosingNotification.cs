/*
 * Describes why a tunnel endpoint server connection is closing. Each factory sets Reason together
 * with its payload: Timeout for a timeout, Error for an error. The payload that does not apply
 * keeps its default, so readers should check Reason before using Timeout or Error.
 */
using System;

namespace CyroRex.Expose.Net.Tunneling;

public sealed record TunnelEndpointServerConnectionClosingNotification
{
	public TunnelEndpointServerConnectionClosingReason Reason { get; init; }

	public TunnelEndpointServerConnectionClosingError Error { get; init; }

	public TimeSpan? Timeout { get; init; }

	public static TunnelEndpointServerConnectionClosingNotification CreateTimeout(TimeSpan timeout)
	{
		return new()
		{
			Reason = TunnelEndpointServerConnectionClosingReason.Timeout,
			Timeout = timeout
		};
	}

	public static TunnelEndpointServerConnectionClosingNotification CreateError(TunnelEndpointServerConnectionClosingError error)
	{
		return new()
		{
			Reason = TunnelEndpointServerConnectionClosingReason.Error,
			Error = error
		};
	}
}
