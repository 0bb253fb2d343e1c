/*
 * The generic interface adds a typed GetResponseAsync beside the base interface's object-returning
 * one, so implementers supply both, plus WriteTo.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace WellaLioClient;

public interface IRequest<TResponse> : IRequest
{
    Task<TResponse> GetResponseAsync(CancellationToken cancellationToken);
}

public interface IRequest
{
    Task<object> GetResponseAsync(CancellationToken cancellationToken);

    void WriteTo(TextWriter textWriter);
}
