/*
 * Declares a disposable request dispatcher with two async, cancellable sends. One runs a
 * ProtocolOperation with no result, and the other uses a ResponseParser to produce a typed
 * response.
 */
#nullable enable
using System;
using System.Threading;
using System.Threading.Tasks;
using ChduLite.Initialization;

namespace Protocol
{
	internal interface IRequestDispatcher : IDisposable
	{
		Task SendRequest(ProtocolOperation operation, CancellationToken cancellationToken);
		Task<TResponse> SendRequest<TResponse>(ResponseParser<TResponse> parser, CancellationToken cancellationToken);
	}
}
