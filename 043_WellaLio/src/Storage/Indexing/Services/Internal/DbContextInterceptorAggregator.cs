/*
 * Combines several DbContext interceptors into one that forwards each save-changes event to all of
 * them in the order given. Calls run one after another, with async ones awaited in turn. The
 * failure handlers pass the InterceptionResult along the chain, so each interceptor sees what the
 * one before it returned.
 */
using Microsoft.EntityFrameworkCore.Diagnostics;
using Access;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.Storage.Indexing.Services.Internal
{
    internal sealed class DbContextInterceptorAggregator:
        InterceptorAggregator<IDbContextInterceptor>
    {
        /// <summary>
        /// Builds the single interceptor that stands for the whole set.
        /// </summary>
        protected override IDbContextInterceptor CreateChain(IEnumerable<IDbContextInterceptor> interceptors) =>
            new CompositeDbContextInterceptor(interceptors);

        private sealed class CompositeDbContextInterceptor:
            IDbContextInterceptor
        {
            private readonly IDbContextInterceptor[] _interceptors;

            public CompositeDbContextInterceptor(IEnumerable<IDbContextInterceptor> interceptors)
            {
                // Copied to an array once, so the set is fixed when the composite is built and is
                // not enumerated again on each event.
                _interceptors = interceptors.ToArray();
            }

            public void SaveChangesStarting(SavingChangesEventData data)
            {
                for (var i = 0; i < _interceptors.Length; i++)
                {
                    _interceptors[i].SaveChangesStarting(data);
                }
            }

            public async Task SaveChangesStartingAsync(SavingChangesEventData data, CancellationToken cancellationToken = default)
            {
                for (var i = 0; i < _interceptors.Length; i++)
                {
                    // Awaited one at a time: the next interceptor starts only after the previous
                    // task completes, and an exception stops the loop.
                    await _interceptors[i].SaveChangesStartingAsync(data, cancellationToken);
                }
            }

            public void SaveChangesCompleted(SavedChangesEventData data)
            {
                for (var i = 0; i < _interceptors.Length; i++)
                {
                    _interceptors[i].SaveChangesCompleted(data);
                }
            }

            public async Task SaveChangesCompletedAsync(SavedChangesEventData data, CancellationToken cancellationToken = default)
            {
                for (var i = 0; i < _interceptors.Length; i++)
                {
                    await _interceptors[i].SaveChangesCompletedAsync(data);
                }
            }

            public InterceptionResult<Exception> SaveChangesFailed(SaveFailedEventData data, InterceptionResult<Exception> result)
            {
                for (var i = 0; i < _interceptors.Length; i++)
                {
                    // Chained result: if the first interceptor returns a changed result, the
                    // second receives that one rather than the one passed in.
                    result = _interceptors[i].SaveChangesFailed(data, result);
                }

                return result;
            }

            public async Task<InterceptionResult<Exception>> SaveChangesFailedAsync(SaveFailedEventData data, InterceptionResult<Exception> result, CancellationToken cancellationToken = default)
            {
                for (var i = 0; i < _interceptors.Length; i++)
                {
                    // Same chaining as the synchronous form, with each call awaited before the
                    // next.
                    result = await _interceptors[i].SaveChangesFailedAsync(data, result, cancellationToken);
                }

                return result;
            }
        }
    }
}
