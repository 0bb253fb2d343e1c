/*
 * Adds overloads to IResourceLocker that accept model instances, optional millisecond timeouts or
 * arrays, and funnel them into the locker's token-based LockAsync and LockAllAsync calls. The
 * generic model overloads reduce models to their ids, and a missing timeout becomes
 * Timeout.Infinite. A timeout is turned into a self-cancelling token linked with the caller's
 * token, so waiting for a lock stops at whichever fires first.
 */
namespace CyroRex.mPOS.Core.Services
{
    using System;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using CyroRex.Data;

    internal static class IResourceLockerExtensions
    {
        public static Task<IDisposable> LockAsync<T>(this IResourceLocker self, T resource, CancellationToken cancellationToken) where T : IModel
        {
            // The resource's id is passed, so the same key is used as by the id-based and
            // timeout overloads.
            object id = resource.GetId();
            // Timeout.Infinite (-1) means no timeout, which is the CancellationTokenSource
            // convention for an infinite delay.
            return self.LockAsync<T>(id, Timeout.Infinite, cancellationToken);
        }

        public static Task<IDisposable> LockAsync<T>(this IResourceLocker self, T resource, int millisecondsTimeout, CancellationToken cancellationToken) where T : IModel
        {
            if (resource is null)
            {
                throw new ArgumentNullException(nameof(resource));
            }

            return self.LockAsync<T>(resource.GetId(), millisecondsTimeout, cancellationToken);
        }

        public static Task<IDisposable> LockAsync<T>(this IResourceLocker self, object id, CancellationToken cancellationToken) where T : IModel
        {
            return self.LockAsync<T>(id, Timeout.Infinite, cancellationToken);
        }

        /// <summary>
        /// A 500 ms timeout with an uncancelled caller token yields a token that cancels after 500
        /// ms; cancelling the caller's token earlier ends the wait sooner.
        /// </summary>
        public static Task<IDisposable> LockAsync<T>(this IResourceLocker self, object id, int millisecondsTimeout, CancellationToken cancellationToken) where T : IModel
        {
            var combinedCancellationToken = CreateCombinedCancellationToken(millisecondsTimeout, cancellationToken);
            return self.LockAsync<T>(id, combinedCancellationToken);
        }

        public static Task<IDisposable> LockAllAsync<T>(this IResourceLocker self, T[] resources, CancellationToken cancellationToken) where T : IModel
        {
            return LockAllAsync(self, resources, Timeout.Infinite, cancellationToken);
        }

        public static Task<IDisposable> LockAllAsync<T>(this IResourceLocker self, T[] resources, int millisecondsTimeout, CancellationToken cancellationToken) where T : IModel
        {
            if (resources is null)
            {
                throw new ArgumentNullException(nameof(resources));
            }

            // Ids are collected as objects so the array form can be passed to the id-based overload.
            var ids = resources.Select(i => i.GetId()).ToArray();

            return self.LockAllAsync<T>(ids, millisecondsTimeout, cancellationToken);
        }

        public static Task<IDisposable> LockAllAsync<T>(this IResourceLocker self, object[] ids, CancellationToken cancellationToken) where T : IModel
        {
            return self.LockAllAsync<T>(ids, Timeout.Infinite, cancellationToken);
        }

        /// <summary>
        /// Same timeout handling as the single-id overload, applied once for the whole batch, so
        /// the timeout bounds the wait for the entire set rather than for each id.
        /// </summary>
        public static Task<IDisposable> LockAllAsync<T>(this IResourceLocker self, object[] ids, int millisecondsTimeout, CancellationToken cancellationToken) where T : IModel
        {
            var combinedCancellationToken = CreateCombinedCancellationToken(millisecondsTimeout, cancellationToken);
            return self.LockAllAsync<T>(ids, combinedCancellationToken);
        }

        /// <summary>
        /// Unlike the generic overloads, this one passes the model itself, not its id, to the
        /// locker together with the combined token.
        /// </summary>
        public static Task<IDisposable> LockAsync<TKey>(this IResourceLocker self, IModel<TKey> resource, int lockTimeout, CancellationToken cancellationToken)
        {
            var lockCancellationToken = CreateCombinedCancellationToken(lockTimeout, cancellationToken);
            return self.LockAsync(resource, lockCancellationToken);
        }

        /// <summary>
        /// The linked token is cancelled as soon as either the timeout token or the caller's token
        /// is cancelled.
        /// </summary>
        private static CancellationToken CreateCombinedCancellationToken(int lockTimeout, CancellationToken cancellationToken)
        {
            var lockTimeoutCancellationToken = CreateCancellationToken(lockTimeout);
            var combinedTokenSource = CancellationTokenSource.CreateLinkedTokenSource(lockTimeoutCancellationToken, cancellationToken);
            return combinedTokenSource.Token;
        }

        private static CancellationToken CreateCancellationToken(int lockTimeout)
        {
            // A delay of Timeout.Infinite never fires, 0 cancels at once, and values below -1 make
            // the constructor throw ArgumentOutOfRangeException.
            var cancellationTokenSource = new CancellationTokenSource(lockTimeout);
            return cancellationTokenSource.Token;
        }
    }
}
