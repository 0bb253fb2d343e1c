/*
 * References to data. IDataPointer fetches TData asynchronously, and the two-parameter form also
 * exposes a TContext that can be read without fetching.
 */
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.Core.Data.Queries
{
    public interface IDataPointer<TData>
    {
        Task<TData> FetchAsync(CancellationToken cancellationToken);
    }

    public interface IDataPointer<TContext, TData> : IDataPointer<TData>
    {
        TContext Context { get; }
    }
}
