/*
 * Extension methods that turn models and timeouts into calls on the IResourceLocker overloads that
 * take an id or ids plus a CancellationToken. Overloads without a timeout pass Timeout.Infinite,
 * and those with one fold it into the caller's token through CreateCombinedCancellationToken.
 * Model overloads take the id from GetId, and the Try variants skip models whose GetId is null
 * instead of locking them.
 */
using CyroRex.Data;
using CyroRex.Math;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Core.Services
{
    internal static class IResourceLockerExtensions
    {
        public static Task<IDisposable> TryLockAsync<T>(this IResourceLocker self, T resource, CancellationToken cancellationToken) where T : IModel =>
            self.TryLockAsync(resource, Timeout.Infinite, cancellationToken);

        public static Task<IDisposable> TryLockAsync<T>(this IResourceLocker self, T resource, int millisecondsTimeout, CancellationToken cancellationToken) where T : IModel
        {
            if (resource == null)
                throw new ArgumentNullException(nameof(resource));

            var id = resource.GetId();
            // A model with no id yet gets a completed task holding NoopDisposable.Instance instead
            // of a lock, so the result is an IDisposable in both cases and callers dispose it the
            // same way.
            if (id == null)
                return Task.FromResult(NoopDisposable.Instance);

            return self.LockAsync<T>(id, millisecondsTimeout, cancellationToken);
        }

        public static Task<IDisposable> LockAsync<T>(this IResourceLocker self, T resource, CancellationToken cancellationToken) where T : IModel =>
            self.LockAsync<T>(resource.GetId(), Timeout.Infinite, cancellationToken);

        public static Task<IDisposable> LockAsync<T>(this IResourceLocker self, T resource, int millisecondsTimeout, CancellationToken cancellationToken) where T : IModel
        {
            if (resource == null)
                throw new ArgumentNullException(nameof(resource));

            // The id is passed on even when GetId returns null; TryLockAsync is the variant that
            // skips such models.
            return self.LockAsync<T>(resource.GetId(), millisecondsTimeout, cancellationToken);
        }

        public static Task<IDisposable> LockAsync<T>(this IResourceLocker self, object id, CancellationToken cancellationToken) where T : IModel =>
            self.LockAsync<T>(id, Timeout.Infinite, cancellationToken);

        public static Task<IDisposable> LockAsync<T>(this IResourceLocker self, object id, int millisecondsTimeout, CancellationToken cancellationToken) where T : IModel
        {
            var combinedCancellationToken = CreateCombinedCancellationToken(millisecondsTimeout, cancellationToken);
            return self.LockAsync<T>(id, combinedCancellationToken);
        }

        public static Task<IDisposable> LockAllAsync<T>(this IResourceLocker self, T[] resources, CancellationToken cancellationToken) where T : IModel =>
            self.LockAllAsync(resources, Timeout.Infinite, cancellationToken);

        public static Task<IDisposable> LockAllAsync<T>(this IResourceLocker self, T[] resources, int millisecondsTimeout, CancellationToken cancellationToken) where T : IModel
        {
            if (resources == null)
                throw new ArgumentNullException(nameof(resources));

            // Ids keep the array order, and null ids are kept, unlike in TryLockAllAsync below.
            var ids = resources.Select(i => i.GetId()).ToArray();
            return self.LockAllAsync<T>(ids, millisecondsTimeout, cancellationToken);
        }

        public static Task<IDisposable> TryLockAllAsync<T>(this IResourceLocker self, IEnumerable<T> resources, int millisecondsTimeout, CancellationToken cancellationToken) where T : IModel
        {
            if (resources == null)
                throw new ArgumentNullException(nameof(resources));

            // Models without an id are dropped, and if none has one, an empty id array goes to the
            // locker.
            var ids = resources
                .Select(i => i.GetId())
                .Where(i => i != null)
                .ToArray();

            return self.LockAllAsync<T>(ids, millisecondsTimeout, cancellationToken);
        }

        public static Task<IDisposable> LockAllAsync<T>(this IResourceLocker self, object[] ids, CancellationToken cancellationToken) where T : IModel =>
            self.LockAllAsync<T>(ids, Timeout.Infinite, cancellationToken);

        public static Task<IDisposable> LockAllAsync<T>(this IResourceLocker self, object[] ids, int millisecondsTimeout, CancellationToken cancellationToken) where T : IModel
        {
            var combinedCancellationToken = CreateCombinedCancellationToken(millisecondsTimeout, cancellationToken);
            return self.LockAllAsync<T>(ids, combinedCancellationToken);
        }

        public static Task<IDisposable> LockAsync<TKey>(this IResourceLocker self, IModel<TKey> resource, int lockTimeout, CancellationToken cancellationToken)
        {
            var combinedCancellationToken = CreateCombinedCancellationToken(lockTimeout, cancellationToken);
            // Passes the model itself, not its id, to the locker overload that takes a model and a
            // token.
            return self.LockAsync(resource, combinedCancellationToken);
        }

        /// <summary>
        /// The returned token is canceled as soon as either the timeout elapses or the caller's
        /// token is canceled.
        /// </summary>
        private static CancellationToken CreateCombinedCancellationToken(int lockTimeout, CancellationToken cancellationToken)
        {
            var lockTimeoutCancellationToken = CreateCancellationToken(lockTimeout);
            var linkedCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(lockTimeoutCancellationToken, cancellationToken);
            return linkedCancellationTokenSource.Token;
        }

        private static CancellationToken CreateCancellationToken(int lockTimeout)
        {
            // Timeout.Infinite (-1) gives a token that never cancels by time, and any other
            // negative value makes the constructor throw ArgumentOutOfRangeException. Example: a
            // value of 5000 cancels the token about five seconds after this call, counted from
            // here rather than from when the lock wait starts.
            var cancellationTokenSource = new CancellationTokenSource(lockTimeout);
            return cancellationTokenSource.Token;
        }
    }
}
