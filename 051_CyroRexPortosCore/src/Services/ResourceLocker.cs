/*
 * Serializes work on stored models by holding one async lock per model type and id, kept in a
 * concurrent map of AsyncLock instances that lives as long as this locker. Every public overload
 * turns its input into ModelIdentifier keys and ends in the private LockAllAsync. That method
 * removes duplicate keys, sorts them into one global order and acquires the locks one after
 * another under a timeout linked with the caller's token. It returns a single disposable that
 * releases every lock it holds. If any acquisition fails, the locks already taken are released
 * before the error propagates.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using CyroRex.Common;
using CyroRex.Data;
using CyroRex.Portos.Core.Exceptions;
using Nito.AsyncEx;

namespace CyroRex.Portos.Core.Services
{
    public sealed class ResourceLocker : IResourceLocker
    {
        /// <summary>
        /// Map key made of a model type and an id. Two keys are equal only when both ids are equal
        /// by Equals and both types are equal. Boxed ids compare by value, so int 5 matches int 5
        /// but not long 5.
        /// </summary>
        [DebuggerDisplay("{ModelType} {ModelId}")]
        private sealed class ModelIdentifier : IComparable<ModelIdentifier>
        {
            public ModelIdentifier(object modelId, Type modelType)
            {
                ModelId = modelId ?? throw new ArgumentNullException(nameof(modelId));
                ModelType = modelType ?? throw new ArgumentNullException(nameof(modelType));
            }

            public object ModelId { get; }

            public Type ModelType { get; }

            public override bool Equals(object obj)
            {
                return obj is ModelIdentifier id && Equals(id);
            }

            public bool Equals(ModelIdentifier id)
            {
                if (ReferenceEquals(this, id))
                {
                    return true;
                }

                // The `id is object` check makes comparison with null return false rather than
                // throw.
                return id is object && ModelId.Equals(id.ModelId) && ModelType.Equals(id.ModelType);
            }

            public static bool operator ==(ModelIdentifier a, ModelIdentifier b)
            {
                if (ReferenceEquals(a, b))
                {
                    return true; // same reference or both are null
                }

                if (a is null || b is null)
                {
                    return false;
                }

                return a.Equals(b);
            }

            public static bool operator !=(ModelIdentifier a, ModelIdentifier b) => !(a == b);

            /// <summary>
            /// Combines the same two parts that Equals compares, so equal keys always produce equal
            /// hashes, as Distinct and the concurrent map need.
            /// </summary>
            public override int GetHashCode() => HashCode.Combine(ModelType, ModelId);

            /// <summary>
            /// Ordering is by hash code, then by type name and id text. This gives every concurrent
            /// caller the same order for the same set of keys, also when their hashes collide.
            /// </summary>
            public int CompareTo(ModelIdentifier other)
            {
                if (other is object)
                {
                    var result = GetHashCode().CompareTo(other.GetHashCode());
                    // When hashes collide, the assembly-qualified type name decides and then the
                    // id text. For two ids of one type with equal hashes, "10" sorts before "9"
                    // because the comparison is ordinal.
                    if (result == 0) result = string.CompareOrdinal(ModelType.AssemblyQualifiedName, other.ModelType.AssemblyQualifiedName);
                    return result != 0 ? result : string.CompareOrdinal(ModelId.ToString(), other.ModelId.ToString());
                }

                // A null other sorts before this key.
                return 1;
            }
        }

        private sealed class ModelIdentifierComparer : IComparer<ModelIdentifier>
        {
            public static readonly ModelIdentifierComparer Instance = new ModelIdentifierComparer();

            /// <summary>
            /// Delegates to ModelIdentifier.CompareTo, so it throws if x is null.
            /// </summary>
            public int Compare(ModelIdentifier x, ModelIdentifier y) => x.CompareTo(y);
        }

        private sealed class ModelIdentifierEqualityComparer : IEqualityComparer<ModelIdentifier>
        {
            /// <summary>
            /// The == operator already handles nulls, and GetHashCode below maps null to 0, so a
            /// null key is handled consistently.
            /// </summary>
            public bool Equals(ModelIdentifier x, ModelIdentifier y) => x == y;

            public int GetHashCode(ModelIdentifier id)
            {
                if (id is null)
                {
                    return 0;
                }

                return id.GetHashCode();
            }
        }

        /// <summary>
        /// A concurrent dictionary that uses the null-tolerant comparer above. Entries are added
        /// through GetOrAdd and are never removed in this class, so every later request for a key
        /// gets the same AsyncLock.
        /// </summary>
        private sealed class ModelIdentifierLockMap : ConcurrentDictionary<ModelIdentifier, AsyncLock>
        {
            public ModelIdentifierLockMap()
                : base(new ModelIdentifierEqualityComparer())
            {
            }
        }

        /// <summary>
        /// The disposable handed back to callers. Disposing it releases each held lock.
        /// </summary>
        private sealed class ArrayOfDisposablesWrapper : Disposable
        {
            private readonly IDisposable[] disposables;

            public ArrayOfDisposablesWrapper(IDisposable[] disposables)
            {
                this.disposables = disposables ?? throw new ArgumentNullException(nameof(disposables));
            }

            protected override void DisposeManaged()
            {
                base.DisposeManaged();

                // Each release has its own try block, so one failing Dispose does not leave the
                // remaining locks held.
                foreach (var item in disposables)
                {
                    try
                    {
                        item.Dispose();
                    }
                    catch (Exception)
                    {
                        // should not fail
                    }
                }
            }

            public static IDisposable Wrap(IDisposable[] disposables) => new ArrayOfDisposablesWrapper(disposables);
        }

        private readonly ModelIdentifierLockMap locks;
        private readonly ILogger logger;

        public ResourceLocker(ILoggerFactory loggerFactory)
        {
            locks = new ModelIdentifierLockMap();
            logger = loggerFactory.CreateLogger<ResourceLocker>();
        }

        public Task<IDisposable> LockAsync<TKey>(IModel<TKey> resource, CancellationToken cancellationToken)
            => LockAsync<TKey>(resource, Timeout.Infinite, cancellationToken);

        public Task<IDisposable> LockAsync<TKey>(IModel<TKey> resource, int millisecondsTimeout, CancellationToken cancellationToken)
        {
            if (resource is null)
            {
                throw new ArgumentNullException(nameof(resource));
            }

            return LockAllAsync(new IModel<TKey>[] { resource }, millisecondsTimeout, cancellationToken);
        }

        public Task<IDisposable> LockAllAsync<TKey>(IModel<TKey>[] resources, CancellationToken cancellationToken)
            => LockAllAsync<TKey>(resources, Timeout.Infinite, cancellationToken);

        public Task<IDisposable> LockAllAsync<TKey>(IModel<TKey>[] resources, int millisecondsTimeout, CancellationToken cancellationToken)
        {
            if (resources is null)
            {
                throw new ArgumentNullException(nameof(resources));
            }

            // A null element, or an element whose id is null, throws in CreateModelIdentifier
            // before any lock is requested.
            var modelIds = resources.Select(CreateModelIdentifier).ToArray();
            return LockAllAsync(modelIds, millisecondsTimeout, cancellationToken);
        }

        public Task<IDisposable> LockAsync<TModel>(object id, CancellationToken cancellationToken)
            where TModel : IModel
            => LockAsync<TModel>(id, Timeout.Infinite, cancellationToken);

        public Task<IDisposable> LockAsync<TModel>(object id, int millisecondsTimeout, CancellationToken cancellationToken)
            where TModel : IModel
            => LockAsync(typeof(TModel), id, millisecondsTimeout, cancellationToken);

        public Task<IDisposable> LockAllAsync<TModel>(object[] ids, int millisecondsTimeout, CancellationToken cancellationToken)
            where TModel : IModel
            => LockAllAsync(typeof(TModel), ids, millisecondsTimeout, cancellationToken);

        public Task<IDisposable> LockAllAsync<TModel>(object[] ids, CancellationToken cancellationToken)
            where TModel : IModel
            => LockAllAsync(typeof(TModel), ids, Timeout.Infinite, cancellationToken);

        public Task<IDisposable> LockAsync(Type modelType, object id, CancellationToken cancellationToken)
            => LockAsync(modelType, id, Timeout.Infinite, cancellationToken);

        /// <summary>
        /// A single id is wrapped in a one-element array, so single and batch locking share the
        /// same ordering and rollback path.
        /// </summary>
        public Task<IDisposable> LockAsync(Type modelType, object id, int millisecondsTimeout, CancellationToken cancellationToken)
            => LockAllAsync(modelType, new object[] { id }, millisecondsTimeout, cancellationToken);

        public Task<IDisposable> LockAllAsync(Type modelType, object[] ids, CancellationToken cancellationToken)
            => LockAllAsync(modelType, ids, Timeout.Infinite, cancellationToken);

        public Task<IDisposable> LockAllAsync(Type modelType, object[] ids, int millisecondsTimeout, CancellationToken cancellationToken)
        {
            if (ids is null)
            {
                throw new ArgumentNullException(nameof(ids));
            }

            // The ModelIdentifier constructor throws ArgumentNullException for a null id or a null
            // modelType. An empty ids array acquires nothing and returns a wrapper over an empty
            // array.
            var modelIds = ids.Select(id => new ModelIdentifier(id, modelType)).ToArray();
            return LockAllAsync(modelIds, millisecondsTimeout, cancellationToken);
        }

        private async Task<IDisposable> LockAllAsync(ModelIdentifier[] modelIds, int millisecondsTimeout, CancellationToken cancellationToken)
        {
            // A token that is already cancelled throws OperationCanceledException here, before any
            // lock is taken and without the ResourceLockedException wrapping used below.
            cancellationToken.ThrowIfCancellationRequested();

            // Sort to prevent deadlock situations
            var orderedModelIds = modelIds.Distinct().OrderBy(m => m, ModelIdentifierComparer.Instance).ToArray();

            // Each slot stays null until its lock is acquired, which lets a partial rollback
            // release only what is held. Duplicate keys were removed above because AsyncLock is
            // not reentrant: locking key 5 twice in one call would wait on itself.
            var locks = new IDisposable[orderedModelIds.Length];
            // Timeout.Infinite (-1) gives a source that never fires by itself. The linked token
            // ends the wait when either the timeout elapses or the caller cancels. Both sources
            // govern only the waiting, so disposing them at the end of the method does not release
            // the acquired locks.
            using (var cts = new CancellationTokenSource(millisecondsTimeout))
            using (var linkedTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cts.Token, cancellationToken))
            {
                for (int i = 0; i < orderedModelIds.Length; i++)
                {
                    var modelId = orderedModelIds[i];
                    try
                    {
                        // GetOrAdd creates the lock on first use of a key. Concurrent callers use
                        // the same instance that is stored in the map.
                        locks[i] = await this.locks.GetOrAdd(modelId, CreateLock).LockAsync(linkedTokenSource.Token).ConfigureAwait(false);
                        // A single acquisition is logged here. Batches are logged after the loop,
                        // grouped by type.
                        if (logger.IsEnabled(LogLevel.Debug) && orderedModelIds.Length == 1)
                        {
                            logger.LogDebug("Acquired lock for model of type '{type}' with id '{id}'.", modelId.ModelType, modelId.ModelId);
                        }
                    }
                    catch (TaskCanceledException ex)
                    {
                        // At this point i equals the number of locks already held. For example, a
                        // failure on the third key logs 2 before those two are released.
                        logger.LogWarning(ex, "{i} lock(s) cannot be acquired. Releasing already acquired locks.", i);
                        TryRelease(locks);
                        // A timeout and a caller cancellation both end up here, so both surface as
                        // ResourceLockedException naming the key that could not be acquired.
                        throw new ResourceLockedException(modelId.ModelId, modelId.ModelType, ex);
                    }
                    catch (Exception ex)
                    {
                        logger.LogWarning("Locking failed. Releasing acquired locks.", ex);
                        TryRelease(locks);
                        // Any other failure is rethrown unchanged after the held locks are
                        // released.
                        throw;
                    }
                }

                // Regrettably there is no easy way to locking all with combined id and type to avoid multiple logging entries.
                if (logger.IsEnabled(LogLevel.Debug) && orderedModelIds.Length > 1)
                {
                    // Writes one debug entry per model type, listing the ids of that type that
                    // were locked.
                    foreach (var modelIdsByType in orderedModelIds.GroupBy(o => o.ModelType))
                    {
                        logger.LogDebug("Acquired {count} locks for models of type '{type}' with ids: '{ids}'.", modelIdsByType.Count(), modelIdsByType.Key, string.Join(", ", modelIdsByType.Select(p => p.ModelId.ToString())));
                    }
                }

                // From here the caller owns every acquired lock until it disposes the returned
                // object.
                return ArrayOfDisposablesWrapper.Wrap(locks);
            }
        }

        /// <summary>
        /// The key uses the resource's runtime type. A derived instance therefore gets a different
        /// key from a lock requested through typeof of its base type, because keys match only when
        /// the types are equal.
        /// </summary>
        private static ModelIdentifier CreateModelIdentifier<TKey>(IModel<TKey> resource)
        {
            if (resource is null)
            {
                throw new ArgumentNullException(nameof(resource));
            }

            var resourceId = resource.GetId();
            if (resourceId is null)
            {
                throw new ArgumentException("Resource with no identifier can not be locked.", nameof(resource));
            }

            var resourceType = resource.GetType();
            return new ModelIdentifier(resourceId, resourceType);
        }

        /// <summary>
        /// The id parameter exists only to fit the GetOrAdd factory signature.
        /// </summary>
        private static AsyncLock CreateLock(ModelIdentifier id) => new AsyncLock();

        /// <summary>
        /// Null slots, meaning locks never acquired, are skipped. Any exception is swallowed so
        /// that the original failure is the one that propagates.
        /// </summary>
        private static bool TryRelease(IEnumerable<IDisposable> locks)
        {
            try
            {
                foreach (var disposable in locks)
                {
                    disposable?.Dispose();
                }

                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
