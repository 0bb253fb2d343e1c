namespace CyroRex.mPOS.Core.Services
{
    using CyroRex.Collections.Extensions;
    using CyroRex.mPOS.Core.Exceptions;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    ///     Enables synchronized access to resources.
    /// </summary>
    public sealed class ResourceLocker : IResourceLocker
    {
        /// <summary>
        ///     The locks used to provide a synchronized access to resources.
        /// </summary>
        private readonly ModelIdentifierLockMap locks;

        /// <summary>
        ///     Initializes a new instance of the <see cref="ResourceLocker"/> class.
        /// </summary>
        public ResourceLocker()
        {
            // One map is shared by every call on this instance. It holds one AsyncLock per model
            // identifier, created the first time that identifier is locked and kept after release,
            // so later callers for the same identifier wait on the same lock.
            locks = new ModelIdentifierLockMap();
        }

        /// <summary>
        ///     Creates a lock for the specified resource with <see cref="Timeout.Infinite" /> for timeout and returns a
        ///     task that will complete with the lock once it is acquired.
        /// </summary>
        /// <typeparam name="TKey">
        ///     The identifier type.
        /// </typeparam>
        /// <param name="resource">
        ///     The resource to be locked.
        /// </param>
        /// <param name="cancellationToken">
        ///     The cancellation token used to cancel a lock wait operation.
        /// </param>
        /// <returns>
        ///     A task that will complete with the lock once it is acquired.
        /// </returns>
        /// <exception cref="ArgumentException">
        ///     The identifier of the <paramref name="resource"/> is <b>null</b>.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="resource"/> is <b>null</b>.
        /// </exception>
        /// <exception cref="ResourceLockedException">
        ///     A cancellation signal occurred.
        /// </exception>
        /// <exception cref="OperationCanceledException">
        ///     The cancellation token was cancelled.
        /// </exception>
        public Task<IDisposable> LockAsync<TKey>(Data.IModel<TKey> resource, CancellationToken cancellationToken) => LockAsync(resource, Timeout.Infinite, cancellationToken);

        /// <summary>
        ///     Creates a lock for the specified resource and returns a task that will complete
        ///     with the lock once it is acquired.
        /// </summary>
        /// <typeparam name="TKey">
        ///     The identifier type.
        /// </typeparam>
        /// <param name="resource">
        ///     The resource to be locked.
        /// </param>
        /// <param name="millisecondsTimeout">
        ///     The number of milliseconds to wait, or <see cref="Timeout.Infinite" />
        ///     (-1) to wait indefinitely.
        /// </param>
        /// <param name="cancellationToken">
        ///     The cancellation token used to cancel a lock wait operation.
        /// </param>
        /// <returns>
        ///     A task that will complete with the lock once it is acquired.
        /// </returns>
        /// <exception cref="ArgumentException">
        ///     The identifier of the <paramref name="resource"/> is <b>null</b>.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="resource"/> is <b>null</b>.
        /// </exception>
        /// <exception cref="ResourceLockedException">
        ///     A cancellation signal occurred.
        /// </exception>
        /// <exception cref="OperationCanceledException">
        ///     The cancellation token was cancelled.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     <paramref name="millisecondsTimeout" /> is a negative number than <b>Infinite (-1)</b>, which is the only negative number permitted.
        /// </exception>
        public Task<IDisposable> LockAsync<TKey>(Data.IModel<TKey> resource, int millisecondsTimeout, CancellationToken cancellationToken)
        {
            // This is checked here so the ArgumentNullException names the single resource
            // parameter rather than an element of the wrapping array.
            if (resource == null)
                throw new ArgumentNullException(nameof(resource));

            // A single resource goes through the same multi-lock path as an array of one. The
            // timeout, cancellation and release rules are therefore identical for both.
            return LockAllAsync(new[] { resource }, millisecondsTimeout, cancellationToken);
        }

        /// <summary>
        ///     Creates a lock for the specified resources with <see cref="Timeout.Infinite" /> for timeout and returns a task that will complete
        ///     with the lock once it is acquired.
        /// </summary>
        /// <typeparam name="TKey">
        ///     The identifier type.
        /// </typeparam>
        /// <param name="resources">
        ///     An array of resources to be locked.
        /// </param>
        /// <param name="cancellationToken">
        ///     The cancellation token used to cancel a lock wait operation.
        /// </param>
        /// <returns>
        ///     A task that will complete with the lock once it is acquired.
        /// </returns>
        /// <exception cref="ArgumentException">
        ///     Identifier of the one of the <paramref name="resources"/> is <b>null</b>.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        ///     The <paramref name="resources"/> is <b>null</b>.
        /// </exception>
        /// <exception cref="ResourceLockedException">
        ///     A cancellation signal occurred.
        /// </exception>
        /// <exception cref="OperationCanceledException">
        ///     The cancellation token was cancelled.
        /// </exception>
        public Task<IDisposable> LockAllAsync<TKey>(Data.IModel<TKey>[] resources, CancellationToken cancellationToken) => LockAllAsync(resources, Timeout.Infinite, cancellationToken);

        /// <summary>
        ///     Creates a lock for the specified array of resources and returns a task that will complete
        ///     with the lock once it is acquired.
        /// </summary>
        /// <typeparam name="TKey">
        ///     The identifier type.
        /// </typeparam>
        /// <param name="resources">
        ///     An array of resources to be locked.
        /// </param>
        /// <param name="millisecondsTimeout">
        ///     The number of milliseconds to wait, or <see cref="Timeout.Infinite" />
        ///     (-1) to wait indefinitely.
        /// </param>
        /// <param name="cancellationToken">
        ///     The cancellation token used to cancel a lock wait operation.
        /// </param>
        /// <returns>
        ///     A task that will complete with the lock once it is acquired.
        /// </returns>
        /// <exception cref="ArgumentException">
        ///     The identifiers of one or more <paramref name="resources"/> are <b>null</b>.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        ///     The <paramref name="resources"/> is <b>null</b>.
        /// </exception>
        /// <exception cref="ResourceLockedException">
        ///     A cancellation signal occurred.
        /// </exception>
        /// <exception cref="OperationCanceledException">
        ///     The cancellation token was cancelled.
        /// </exception>
        public Task<IDisposable> LockAllAsync<TKey>(Data.IModel<TKey>[] resources, int millisecondsTimeout, CancellationToken cancellationToken)
        {
            // A null array is rejected before any identifier is built or any lock is requested.
            if (resources == null)
                throw new ArgumentNullException(nameof(resources));

            // Each resource becomes an identifier made of its id and its runtime type. A resource
            // with a null id throws ArgumentException here, while ToArray runs. That happens
            // before any lock is requested, so a bad element never leaves other resources locked.
            var modelIds = resources
                .Select(CreateModelIdentifier<TKey>)
                .ToArray();

            // A timeout below -1 is not checked here. It surfaces from the CancellationTokenSource
            // constructor inside the private overload, again before any lock is taken.
            return LockAllAsync(modelIds, millisecondsTimeout, cancellationToken);
        }

        /// <summary>
        ///     Asynchronously acquires a resource lock, waiting for the lock if necessary.
        /// </summary>
        /// <typeparam name="TModel">
        ///     The type of model represented by provided <paramref name="id"/>.
        /// </typeparam>
        /// <param name="id">
        ///     The identifier of the resource to be locked.
        /// </param>
        /// <param name="cancellationToken">
        ///     The cancellation token.
        /// </param>
        /// <returns>
        ///     A task that will complete with the lock once it is acquired.
        /// </returns>
        /// <exception cref="OperationCanceledException">
        ///    <paramref name="cancellationToken"/> is cancelled while waiting for the resource lock.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        ///     The lock store has been disposed.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        ///     An exception occurred while waiting for the lock.
        /// </exception>
        public Task<IDisposable> LockAsync<TModel>(object id, CancellationToken cancellationToken) where TModel : Data.IModel
            => LockAsync<TModel>(id, Timeout.Infinite, cancellationToken);

        /// <summary>
        ///     Asynchronously acquires a resource lock, waiting for the lock if necessary.
        /// </summary>
        /// <typeparam name="TModel">
        ///     The type of model represented by provided <paramref name="id"/>.
        /// </typeparam>
        /// <param name="id">
        ///     The identifier of the resource to be locked.
        /// </param>
        /// <param name="millisecondsTimeout">
        ///     The number of milliseconds to wait, or <see cref="Timeout.Infinite" />
        ///     (-1) to wait indefinitely.
        /// </param>
        /// <param name="cancellationToken">
        ///     The cancellation token.
        /// </param>
        /// <returns>
        ///     A task that will complete with the lock once it is acquired.
        /// </returns>
        /// <exception cref="OperationCanceledException">
        ///    <paramref name="cancellationToken"/> is cancelled while waiting for the resource lock.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        ///     The lock store has been disposed.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        ///     An exception occurred while waiting for the lock.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     <paramref name="millisecondsTimeout" /> is a negative number than <b>Infinite (-1)</b>, which is the only negative number permitted.
        /// </exception>
        public Task<IDisposable> LockAsync<TModel>(object id, int millisecondsTimeout, CancellationToken cancellationToken) where TModel : Data.IModel
            => LockAsync(typeof(TModel), id, millisecondsTimeout, cancellationToken);

        /// <summary>
        ///     Asynchronously acquires a resources lock, waiting for the lock if necessary.
        /// </summary>
        /// <typeparam name="TModel">
        ///     The type of model represented by provided <paramref name="ids"/>.
        /// </typeparam>
        /// <param name="ids">
        ///     Identifiers of the resources to be locked.
        /// </param>
        /// <param name="millisecondsTimeout">
        ///     The number of milliseconds to wait, or <see cref="Timeout.Infinite" />
        ///     (-1) to wait indefinitely.
        /// </param>
        /// <param name="cancellationToken">
        ///     The cancellation token.
        /// </param>
        /// <returns>
        ///     A task that will complete with the lock once it is acquired.
        /// </returns>
        /// <exception cref="OperationCanceledException">
        ///     <paramref name="cancellationToken"/> is cancelled while waiting for the resource lock.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        ///     The lock store was disposed.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        ///     An exception occurred while waiting for the lock.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     <paramref name="millisecondsTimeout" /> is a negative number than <b>Infinite (-1)</b>, which is the only negative number permitted.
        /// </exception>
        public Task<IDisposable> LockAllAsync<TModel>(object[] ids, int millisecondsTimeout, CancellationToken cancellationToken) where TModel : Data.IModel
            => LockAllAsync(typeof(TModel), ids, millisecondsTimeout, cancellationToken);

        /// <summary>
        ///     Asynchronously acquires a resources lock using timeout of <see cref="Timeout.Infinite"/>, waiting for the lock if necessary.
        /// </summary>
        /// <typeparam name="TModel">
        ///     The type of model represented by provided <paramref name="ids"/>.
        /// </typeparam>
        /// <param name="ids">
        ///     Identifiers of the resources to be locked.
        /// </param>
        /// <param name="cancellationToken">
        ///     The cancellation token.
        /// </param>
        /// <returns>
        ///     A task that will complete with the lock once it is acquired.
        /// </returns>
        /// <exception cref="OperationCanceledException">
        ///     <paramref name="cancellationToken"/> is cancelled while waiting for the resource lock.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        ///     The lock store was disposed.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        ///     An exception occurred while waiting for the lock.
        /// </exception>
        public Task<IDisposable> LockAllAsync<TModel>(object[] ids, CancellationToken cancellationToken) where TModel : Data.IModel
            => LockAllAsync(typeof(TModel), ids, Timeout.Infinite, cancellationToken);

        /// <summary>
        ///     Asynchronously acquires a resource lock using timeout of <see cref="Timeout.Infinite"/>, waiting for the lock if necessary.
        /// </summary>
        /// <param name="modelType">
        ///     The type of model represented by provided <paramref name="id"/>.
        /// </param>
        /// <param name="id">
        ///     Identifier of the resource to be locked.
        /// </param>
        /// <param name="cancellationToken">
        ///     The cancellation token.
        /// </param>
        /// <returns>
        ///     A task that will complete with the lock once it is acquired.
        /// </returns>
        /// <exception cref="OperationCanceledException">
        ///     <paramref name="cancellationToken"/> is cancelled while waiting for the resource lock.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        ///     The lock store was disposed.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        ///     An exception occurred while waiting for the lock.
        /// </exception>
        public Task<IDisposable> LockAsync(Type modelType, object id, CancellationToken cancellationToken)
            => LockAsync(modelType, id, Timeout.Infinite, cancellationToken);

        /// <summary>
        ///     Asynchronously acquires a resource lock, waiting for the lock if necessary.
        /// </summary>
        /// <param name="modelType">
        ///     The type of model represented by provided <paramref name="id"/>.
        /// </param>
        /// <param name="id">
        ///     Identifier of the resource to be locked.
        /// </param>
        /// <param name="millisecondsTimeout">
        ///     The number of milliseconds to wait, or <see cref="Timeout.Infinite" />
        ///     (-1) to wait indefinitely.
        /// </param>
        /// <param name="cancellationToken">
        ///     The cancellation token.
        /// </param>
        /// <returns>
        ///     A task that will complete with the lock once it is acquired.
        /// </returns>
        /// <exception cref="OperationCanceledException">
        ///     <paramref name="cancellationToken"/> is cancelled while waiting for the resource lock.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        ///     The lock store was disposed.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        ///     An exception occurred while waiting for the lock.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     <paramref name="millisecondsTimeout" /> is a negative number than <b>Infinite (-1)</b>, which is the only negative number permitted.
        /// </exception>
        public Task<IDisposable> LockAsync(Type modelType, object id, int millisecondsTimeout, CancellationToken cancellationToken)
        {
            // A single id is wrapped in an array of one, so it shares the ordering, timeout and
            // rollback behaviour of the multi-id path.
            return LockAllAsync(modelType, new[] { id }, millisecondsTimeout, cancellationToken);
        }

        /// <summary>
        ///     Asynchronously acquires resource locks using a timeout of <see cref="Timeout.Infinite"/>, waiting for the lock if necessary.
        /// </summary>
        /// <param name="modelType">
        ///     The type of models represented by provided <paramref name="ids"/>.
        /// </param>
        /// <param name="ids">
        ///     Identifiers of the resources to be locked.
        /// </param>
        /// <param name="cancellationToken">
        ///     The cancellation token.
        /// </param>
        /// <returns>
        ///     A task that will complete with the lock once it is acquired.
        /// </returns>
        /// <exception cref="OperationCanceledException">
        ///     <paramref name="cancellationToken"/> is cancelled while waiting for the resource lock.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        ///     The lock store was disposed.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        ///     An exception occurred while waiting for the lock.
        /// </exception>
        public Task<IDisposable> LockAllAsync(Type modelType, object[] ids, CancellationToken cancellationToken)
            => LockAllAsync(modelType, ids, Timeout.Infinite, cancellationToken);

        /// <summary>
        ///     Asynchronously acquires resource locks, waiting for the lock if necessary.
        /// </summary>
        /// <param name="modelType">
        ///     The type of models represented by provided <paramref name="ids"/>.
        /// </param>
        /// <param name="ids">
        ///     Identifiers of the resources to be locked.
        /// </param>
        /// <param name="millisecondsTimeout">
        ///     The number of milliseconds to wait, or <see cref="Timeout.Infinite" />
        ///     (-1) to wait indefinitely.
        /// </param>
        /// <param name="cancellationToken">
        ///     The cancellation token.
        /// </param>
        /// <returns>
        ///     A task that will complete with the lock once it is acquired.
        /// </returns>
        /// <exception cref="OperationCanceledException">
        ///     <paramref name="cancellationToken"/> is cancelled while waiting for the resource lock.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     The time-out value is negative and is not equal to <see cref="Timeout.Infinite" />
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        ///     The lock store was disposed.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        ///     An exception occurred while waiting for the lock.
        /// </exception>
        public Task<IDisposable> LockAllAsync(Type modelType, object[] ids, int millisecondsTimeout, CancellationToken cancellationToken)
        {
            // A null array is rejected before any identifier is built or any lock is requested.
            if (ids == null)
                throw new ArgumentNullException(nameof(ids));

            // The ModelIdentifier constructor throws ArgumentNullException for a null id or a null
            // modelType. Because ToArray forces that work now, the failure happens before any lock
            // is requested.
            var modelIds = ids
                .Select(id => new ModelIdentifier(id, modelType))
                .ToArray();

            return LockAllAsync(modelIds, millisecondsTimeout, cancellationToken);
        }

        /// <summary>
        /// Asynchronously acquires locks for multiple models, waiting for the lock if necessary.
        /// </summary>
        /// <param name="modelIds">The identifiers of models for which to acquire a lock.</param>
        /// <param name="millisecondsTimeout">
        /// The number of milliseconds to wait, or <see cref="Timeout.Infinite" />
        /// (-1) to wait indefinitely.
        /// </param>
        /// <param name="cancellationToken">The cancellation token used to cancel a lock wait operation.</param>
        /// <returns>
        /// A task that will complete with the lock once it is acquired.
        /// </returns>
        /// <exception cref="OperationCanceledException">
        /// <paramref name="cancellationToken"/> is cancelled while waiting for the resource lock.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     <paramref name="millisecondsTimeout" /> is a negative number than <b>Infinite (-1)</b>, which is the only negative number permitted.
        /// </exception>
        private async Task<IDisposable> LockAllAsync(ModelIdentifier[] modelIds, int millisecondsTimeout, CancellationToken cancellationToken)
        {
            // Every caller takes its locks in the order set by the same comparer, which compares
            // identifier hash codes. Two callers locking overlapping sets then walk them in the
            // same sequence instead of each holding one lock the other needs.
            var orderedModelIds = modelIds.Distinct().OrderBy(m => m, new ModelIdentifierComparer()).ToArray(); // Order to avoid deadlocks.

            // There is one slot per identifier, and slots are filled as locks are acquired. Slots
            // still null after a failure are skipped when releasing.
            var locks = new IDisposable[orderedModelIds.Length];

            // A value of -1 (Timeout.Infinite) means the timer never fires. Any other negative
            // value throws ArgumentOutOfRangeException here, before any lock is taken. The timeout
            // covers acquiring the whole set, not each lock. With 10000 ms and three identifiers,
            // all three must be held within 10 seconds in total.
            using (var cts = new CancellationTokenSource(millisecondsTimeout))
            {
                // The linked token is cancelled by whichever comes first, the timeout or the
                // caller's token. Either one ends the current wait.
                using (var linkedTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cts.Token, cancellationToken))
                {
                    for (int i = 0; i < orderedModelIds.Length; i++)
                    {
                        // Get the next id.
                        var modelId = orderedModelIds[i];

                        try
                        {
                            // ConcurrentDictionary.GetOrAdd may run CreateLock more than once when
                            // callers race on a new identifier. Only the instance actually stored is
                            // returned, so all callers wait on one shared lock.
                            var lockHandler = await this.locks.GetOrAdd(modelId, CreateLock).LockAsync(linkedTokenSource.Token);
                            locks[i] = lockHandler;
                        }
                        catch (TaskCanceledException e)
                        {
                            // Locks already acquired are released before rethrowing, so a failed call
                            // leaves none of the requested resources held.
                            TryRelease(locks);
                            // A cancelled wait, whether from the timeout or the caller's token, is
                            // reported as ResourceLockedException naming the identifier that could not
                            // be taken. The original exception is kept as the inner one.
                            throw new ResourceLockedException(modelId.ModelId, modelId.ModelType, e);
                        }
                        catch (Exception)
                        {
                            // Any other failure also releases what was already acquired, then rethrows
                            // the original exception unchanged.
                            TryRelease(locks);
                            throw;
                        }
                    }

                    // The caller releases every acquired lock by disposing this single wrapper.
                    // Disposing the timeout source when the using block ends does not affect locks
                    // that are already held.
                    return ArrayOfDisposablesWrapper.Wrap(locks);
                }
            }
        }

        /// <summary>
        ///     Creates the model identifier from the provided model instance.
        /// </summary>
        /// <typeparam name="TKey">
        ///     The model key type.
        /// </typeparam>
        /// <param name="resource">
        ///     The resource.
        /// </param>
        /// <returns>
        ///     A model identifier.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="resource"/> is null.
        /// </exception>
        private ModelIdentifier CreateModelIdentifier<TKey>(Data.IModel<TKey> resource)
        {
            // A null resource is rejected before its id or type is read.
            if (resource == null)
                throw new ArgumentNullException(nameof(resource));

            // A resource whose id is null cannot form a key, so it is rejected before any lock is
            // requested.
            var id = resource.GetId();
            if (id == null)
                throw new ArgumentException("Resource with no identifier can not be locked.", nameof(resource));

            // The key uses the runtime type, not TKey or a declared base type. An instance of a
            // derived model type therefore locks under a different key than typeof of its base
            // passed to the type-based overloads.
            var modelType = resource.GetType();

            return new ModelIdentifier(id, modelType);
        }

        /// <summary>
        ///     Creates a new lock.
        /// </summary>
        /// <param name="id">
        ///     The identifier part of the lock.
        /// </param>
        /// <returns>
        ///     A new lock.
        /// </returns>
        private static Nito.AsyncEx.AsyncLock CreateLock(ModelIdentifier id)
        {
            // The identifier is not used. The parameter exists only so this method matches the
            // factory signature that GetOrAdd expects.
            return new Nito.AsyncEx.AsyncLock();
        }

        /// <summary>
        ///     Tries to release all provided disposable resources.
        /// </summary>
        /// <param name="locks">
        ///     An enumerable of disposable lock token.
        /// </param>
        /// <returns>
        ///     <b>true</b> if all the disposables were successfully released; otherwise <b>false</b> is returned.
        /// </returns>
        private static bool TryRelease(IEnumerable<IDisposable> locks)
        {
            // Failures while releasing are swallowed, so the exception that caused the rollback is
            // the one that propagates. The return value is not used by the callers here.
            try
            {
                // Null entries are slots whose lock was never acquired, so they are skipped.
                foreach (var disposer in locks)
                    disposer?.Dispose();

                return true;
            }
            catch
            {
                // A failure stops the loop at that entry. Entries after it are not disposed.
                return false;
            }
        }

        /// <summary>
        ///     Model identifier that supports Equals, GetHashCode, and comparison of an
        ///     <see cref="ModelIdentifier.ModelId" /> and <see cref="ModelIdentifier.ModelType" /> combinations.
        /// </summary>
        private sealed class ModelIdentifier : IComparable<ModelIdentifier>
        {
            /// <summary>
            ///     Initializes a new instance of the <see cref="ModelIdentifier" /> class.
            /// </summary>
            /// <param name="modelId">
            ///     The model identifier.
            /// </param>
            /// <param name="modelType">
            ///     The model type.
            /// </param>
            /// <exception cref="ArgumentNullException">
            ///     <paramref name="modelId"/> or <paramref name="modelType"/> is <b>null</b>.
            /// </exception>
            public ModelIdentifier(object modelId, Type modelType)
            {
                // Both parts are required because Equals and GetHashCode dereference them without
                // further null checks.
                ModelId = modelId ?? throw new ArgumentNullException(nameof(modelId));
                ModelType = modelType ?? throw new ArgumentNullException(nameof(modelType));
            }

            /// <summary>
            ///     Gets the model identifier.
            /// </summary>
            /// <value>
            ///     The model identifier.
            /// </value>
            public object ModelId { get; }

            /// <summary>
            ///     Gets the type of the model.
            /// </summary>
            /// <value>
            ///     The type of the model.
            /// </value>
            public Type ModelType { get; }

            /// <summary>
            ///     Determines whether the specified <see cref="object" />, is equal to this instance.
            /// </summary>
            /// <param name="obj">
            ///     The <see cref="object" /> to compare with this instance.
            /// </param>
            /// <returns>
            ///     <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
            /// </returns>
            public override bool Equals(object obj) => Equals(obj as ModelIdentifier);

            /// <summary>
            ///     Determines whether the specified <see cref="ModelIdentifier" />, is equal to this instance.
            /// </summary>
            /// <param name="id">
            ///     The <see cref="ModelIdentifier" /> to compare with this instance.
            /// </param>
            /// <returns>
            ///     <c>true</c> if the specified <see cref="ModelIdentifier" /> is equal to this instance; otherwise, <c>false</c>.
            /// </returns>
            public bool Equals(ModelIdentifier id)
            {
                // The same instance is always equal to itself, without comparing its fields.
                if (ReferenceEquals(this, id))
                    return true;

                // The id is compared with its own Equals, so boxed value types match by value: two
                // separately boxed 5s are equal. The same id under two different model types gives
                // two distinct keys.
                return id != null && ModelId.Equals(id.ModelId) && ModelType.Equals(id.ModelType);
            }

            /// <summary>
            ///     Implements the operator ==.
            /// </summary>
            /// <param name="a">
            ///     a.
            /// </param>
            /// <param name="b">
            ///     b.
            /// </param>
            /// <returns>
            ///     The result of the operator.
            /// </returns>
            public static bool operator ==(ModelIdentifier a, ModelIdentifier b)
            {
                // This covers the same instance and two nulls, both of which count as equal.
                if (ReferenceEquals(a, b))
                    return true;

                // Exactly one null side counts as unequal. Checking this here keeps the instance
                // Equals call below from running on a null receiver.
                if (a is null || b is null)
                    return false;

                // This defers to the field comparison, so the operator and Equals always agree.
                return a.Equals(b);
            }

            /// <summary>
            ///     Implements the operator !=.
            /// </summary>
            /// <param name="a">
            ///     a.
            /// </param>
            /// <param name="b">
            ///     b.
            /// </param>
            /// <returns>
            ///     The result of the operator.
            /// </returns>
            public static bool operator !=(ModelIdentifier a, ModelIdentifier b) => !(a == b);

            /// <summary>
            ///     Returns a hash code for this instance.
            /// </summary>
            /// <returns>
            ///     A hash code for this instance, suitable for use in hashing algorithms and data
            ///     structures like a hash table.
            /// </returns>
            public override int GetHashCode()
            {
                // Overflow from the multiplication wraps around instead of throwing.
                unchecked
                {
                    // These are the 32-bit FNV offset basis and prime. The offset basis does not
                    // fit in int, so the cast keeps its bit pattern.
                    const int seedHashCode = (int)2166136261;
                    const int multiplyByHashCode = 16777619;

                    int hash = seedHashCode;
                    // The type is mixed in before the id, so the hash depends on both parts and on
                    // that order. Identifiers that are equal always produce equal hashes, which
                    // the lock map needs to find the existing lock.
                    hash = ((hash * multiplyByHashCode) ^ ModelType?.GetHashCode()) ?? 0;
                    // The null-conditional forms never yield null here, because the constructor
                    // rejects null parts.
                    hash = ((hash * multiplyByHashCode) ^ ModelId?.GetHashCode()) ?? 0;

                    return hash;
                }
            }

            /// <summary>
            ///     Compares the current instance with another object of the same type and returns an integer that indicates whether
            ///     the current instance precedes, follows, or occurs in the same position in the sort order as the other object.
            /// </summary>
            /// <param name="other">
            ///     An object to compare with this instance.
            /// </param>
            /// <returns>
            ///     A value that indicates the relative order of the objects being compared. The return value has these meanings:
            ///     Value Meaning Less than zero This instance precedes <paramref name="other" /> in the sort order.
            ///     Zero This instance occurs in the same position in the sort order as <paramref name="other" />. Greater than zero
            ///     This instance follows <paramref name="other" /> in the sort order.
            /// </returns>
            public int CompareTo(ModelIdentifier other)
            {
                // A null identifier sorts before every non-null one.
                if (other == null)
                    return 1;

                // The order is based on hash codes, then on type name and id text, so identifiers
                // whose hashes collide are taken in the same order by every caller too.
                var result = GetHashCode().CompareTo(other.GetHashCode());
                if (result == 0) result = string.CompareOrdinal(ModelType.AssemblyQualifiedName, other.ModelType.AssemblyQualifiedName);
                return result != 0 ? result : string.CompareOrdinal(ModelId.ToString(), other.ModelId.ToString());
            }
        }

        /// <summary>
        ///     Equality comparer of model identifiers.
        /// </summary>
        private sealed class ModelIdentifierEqualityComparer : IEqualityComparer<ModelIdentifier>
        {
            /// <summary>
            ///     Determines whether the specified objects are equal.
            /// </summary>
            /// <param name="x">
            ///     The first object to compare.
            /// </param>
            /// <param name="y">
            ///     The second object to compare.
            /// </param>
            /// <returns>
            ///     true if the specified objects are equal; otherwise, false.
            /// </returns>
            public bool Equals(ModelIdentifier x, ModelIdentifier y) => x == y;

            /// <summary>
            ///     Returns a hash code for the specified object.
            /// </summary>
            /// <param name="id">
            ///     The System.Object for which a hash code is to be returned.
            /// </param>
            /// <returns>
            ///     A hash code for the specified object.
            /// </returns>
            public int GetHashCode(ModelIdentifier id) => id?.GetHashCode() ?? 0;
        }

        /// <summary>
        ///     Comparer of model identifiers.
        /// </summary>
        private sealed class ModelIdentifierComparer : IComparer<ModelIdentifier>
        {
            /// <summary>
            ///     Compares two objects and returns a value indicating whether one is less than,
            ///     equal to, or greater than the other.
            /// </summary>
            /// <param name="x">
            ///     The first object to compare.
            /// </param>
            /// <param name="y">
            ///     The second object to compare.
            /// </param>
            /// <returns>
            ///     A signed integer that indicates the relative values of <paramref name="x"/> and <paramref name="y"/>.
            /// </returns>
            public int Compare(ModelIdentifier x, ModelIdentifier y) => x.CompareTo(y);
        }

        /// <summary>
        ///     Most performant way of mapping model ids to async-locks LockTokens.
        ///     Exists due to https://github.com/StephenCleary/AsyncEx/issues/95.
        /// </summary>
        private sealed class ModelIdentifierLockMap : ConcurrentDictionary<ModelIdentifier, Nito.AsyncEx.AsyncLock>
        {
            /// <summary>
            ///     Initializes a new instance of the <see cref="ModelIdentifierLockMap" /> class.
            /// </summary>
            public ModelIdentifierLockMap() : base(new ModelIdentifierEqualityComparer())
            {
            }
        }

        /// <summary>
        ///     Wrapper for multiple disposable resources encapsulated within one wrapper.
        /// </summary>
        private sealed class ArrayOfDisposablesWrapper : Common.Disposable
        {
            /// <summary>
            ///     The disposables.
            /// </summary>
            private readonly IDisposable[] disposables;

            /// <summary>
            ///     Initializes a new instance of the <see cref="ArrayOfDisposablesWrapper" /> class.
            /// </summary>
            /// <param name="disposables">
            ///     The disposables.
            /// </param>
            /// <exception cref="ArgumentNullException">
            ///     The <paramref name="disposables" /> is <b>null</b>.
            /// </exception>
            public ArrayOfDisposablesWrapper(IDisposable[] disposables)
            {
                // The wrapper holds the caller's array itself, not a copy. Release follows
                // whatever that array contains when the wrapper is disposed.
                this.disposables = disposables ?? throw new ArgumentNullException(nameof(disposables));
            }

            /// <summary>
            ///     Performs additional tasks associated with freeing, releasing, or resetting managed resources.
            /// </summary>
            /// <remarks>
            ///     It is a no-operation method in the base class. Inheritors which need deterministic disposal should override
            ///     this method, invoke the base implementation and add
            ///     <see
            ///         cref="System.IDisposable" />
            ///     dispose calls to disposable object fields and owned disposable event handler lists here. But do not dispose
            ///     non-owned disposable fields. The inheritor should add checks to prevent object access after disposal
            ///     occurs. It should throw an
            ///     <see
            ///         cref="System.ObjectDisposedException" />
            ///     exception if the inheritor's public methods are called after disposal.
            /// </remarks>
            protected override void DisposeManaged()
            {
                // The base implementation runs first, as the base class contract asks.
                base.DisposeManaged();

                // Locks are released in acquisition order, which is the sorted identifier order.
                disposables.ForEach(d => d.Dispose());
            }

            /// <summary>
            ///     Wraps the specified disposable array.
            /// </summary>
            /// <param name="disposables">
            ///     The disposables.
            /// </param>
            /// <returns>
            ///     An array wrapper containing provided <paramref name="disposables"/>.
            /// </returns>
            public static IDisposable Wrap(IDisposable[] disposables) => new ArrayOfDisposablesWrapper(disposables);
        }
    }
}
