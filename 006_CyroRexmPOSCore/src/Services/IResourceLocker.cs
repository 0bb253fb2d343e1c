/*
 * Declares asynchronous locks on model resources, each returned as an IDisposable for the caller
 * to dispose. A resource is named in one of three ways: as an IModel<TKey> instance, as an id
 * under a TModel type parameter, or as an id with a runtime Type. Each way has a single LockAsync
 * and a batch LockAllAsync form, and each of those comes with and without a millisecondsTimeout.
 */
using Nito.AsyncEx;
using CyroRex.Data;
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Services {
    public interface IResourceLocker {
        Task<IDisposable> LockAsync<TKey>(IModel<TKey> resource, CancellationToken cancellationToken);
        /// <summary>
        /// The timeout is an int count of milliseconds.
        /// </summary>
        Task<IDisposable> LockAsync<TKey>(IModel<TKey> resource, int millisecondsTimeout, CancellationToken cancellationToken);

        /// <summary>
        /// A batch lock hands back one IDisposable for the whole array rather than one per
        /// resource.
        /// </summary>
        Task<IDisposable> LockAllAsync<TKey>(IModel<TKey>[] resources, CancellationToken cancellationToken);
        Task<IDisposable> LockAllAsync<TKey>(IModel<TKey>[] resources, int millisecondsTimeout, CancellationToken cancellationToken);

        /// <summary>
        /// TModel is constrained only to the non-generic IModel, so the id is passed untyped as
        /// object.
        /// </summary>
        Task<IDisposable> LockAsync<TModel>(object id, CancellationToken cancellationToken) where TModel : IModel;
        Task<IDisposable> LockAsync<TModel>(object id, int millisecondsTimeout, CancellationToken cancellationToken) where TModel : IModel;

        Task<IDisposable> LockAllAsync<TModel>(object[] ids, CancellationToken cancellationToken) where TModel : IModel;
        Task<IDisposable> LockAllAsync<TModel>(object[] ids, int millisecondsTimeout, CancellationToken cancellationToken) where TModel : IModel;

        /// <summary>
        /// Here the model type is a runtime Type instead of a type parameter. This suits callers
        /// that only know the type at run time.
        /// </summary>
        Task<IDisposable> LockAsync(Type modelType, object id, CancellationToken cancellationToken);
        Task<IDisposable> LockAsync(Type modelType, object id, int millisecondsTimeout, CancellationToken cancellationToken);

        Task<IDisposable> LockAllAsync(Type modelType, object[] ids, CancellationToken cancellationToken);
        Task<IDisposable> LockAllAsync(Type modelType, object[] ids, int millisecondsTimeout, CancellationToken cancellationToken);
    }
}
