/*
 * Pairs a tunnel message with its termination token and a callback that tries to terminate the
 * tunnel handler.
 */
using CyroRex.Expose.Net.Tunneling;

namespace CyroRex.Expose.Net;

internal record TunnelEndpointMessageQueueEntry(TunnelEndpointMessage Message, CancellationToken TerminationToken, Action TryTerminate);
