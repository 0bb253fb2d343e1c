using System;
using System.Threading;


namespace CyroRex.mPOS.API.Infrastructure.Services
{
    /// <summary>
    /// Lazy value cache supporting value reset.
    /// </summary>
    /// <typeparam name="T">The type of the value being cached/lazyfied.</typeparam>
    public class LazyValueCache<T>
    {
        /// <summary>
        /// This factory is kept so that ClearValue can create a fresh Lazy with the same settings.
        /// </summary>
        private readonly Func<Lazy<T>> lazyValueLazyFactory;

        private Lazy<T> lazyValue;
        private readonly object lazyValueLock;

        /// <summary>
        /// Creates a new instance of <see cref="LazyValueCache{T}"/>.
        /// </summary>
        public LazyValueCache()
            : this(() => new Lazy<T>())
        { }

        /// <summary>
        /// Creates a new instance of <see cref="LazyValueCache{T}"/>.
        /// </summary>
        /// <remarks>If the Lazy instance is thread-safe, this value factory delegate 
        /// does not need to be thread-safe.</remarks>
        /// <param name="isThreadSafe"><c>true</c> to the <see cref="Lazy{T}.Value"/> property
        /// on this instance is thread safe; otherwise, <c>false</c>.</param>
        public LazyValueCache(bool isThreadSafe)
            : this(() => new Lazy<T>(isThreadSafe))
        { }
        /// <summary>
        /// Creates a new instance of <see cref="LazyValueCache{T}"/>.
        /// </summary>
        /// <param name="valueFactory">The delegate that produces the cached value.</param>
        /// <exception cref="ArgumentNullException">
        ///     <para>
        ///         <paramref name="valueFactory"/> is <see langword="null"/>.
        ///     </para>
        /// </exception>
        public LazyValueCache(Func<T> valueFactory)
            : this(() => new Lazy<T>(valueFactory))
        { }

        /// <summary>
        /// With a mode and no factory, the value comes from the default constructor of T.
        /// </summary>
        public LazyValueCache(LazyThreadSafetyMode mode)
            : this(() => new Lazy<T>(mode))
        { }

        public LazyValueCache(Func<T> valueFactory, bool isThreadSafe)
            : this(() => new Lazy<T>(valueFactory, isThreadSafe))
        { }

        public LazyValueCache(Func<T> valueFactory, LazyThreadSafetyMode mode)
            : this(() => new Lazy<T>(valueFactory, mode))
        { }

        /// <summary>
        /// Creates a new instance of <see cref="LazyValueCache{T}"/>.
        /// </summary>
        /// <param name="lazyValueLazyFactory">The factory used to create
        /// the underlying <see cref="Lazy{T}"/> instance.</param>
        /// <exception cref="ArgumentNullException"><paramref name="lazyValueLazyFactory"/> is <c>null</c>.</exception>
        private LazyValueCache(Func<Lazy<T>> lazyValueLazyFactory)
        {
            this.lazyValueLazyFactory = lazyValueLazyFactory
                ?? throw new ArgumentNullException(nameof(lazyValueLazyFactory));
            // The first Lazy is created eagerly, but the value itself is not produced until Value
            // is read.
            lazyValue = lazyValueLazyFactory();
            lazyValueLock = new object();
        }

        /// <summary>
        /// Gets a value indicating whether the cache value has been created.
        /// </summary>
        /// <returns>true if the cache value has been created; otherwise, false.</returns>
        public bool IsValueCreated
        {
            get
            {
                // The outer lock makes each read of lazyValue see either the old or the new
                // instance, never a half-swapped one during ClearValue.
                lock (lazyValueLock)
                {
                    return lazyValue.IsValueCreated;
                }
            }
        }

        /// <summary>
        /// Gets the cached value, creating it if necessary.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        ///     <para>
        ///         The initialization function attempted to reference <see cref="Value"/> recursively.
        ///     </para>
        ///     <para>-or-</para>
        ///     <para>
        ///         The initialization function previously caused an System.OutOfMemoryException
        ///         in a call to <see cref="Value"/> that is thread-safe.
        ///     </para>
        /// </exception>
        /// <returns>The cached value</returns>
        public T Value
        {
            get
            {
                lock (lazyValueLock)
                {
                    // The factory runs while the lock is held, so value creation is serialized no
                    // matter which Lazy mode was chosen. A slow factory blocks IsValueCreated and
                    // ClearValue for every caller.
                    return lazyValue.Value;
                }
            }
        }

        /// <summary>
        /// Creates and returns a string representation of the <see cref="Value"/> property for 
        /// this instance.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        ///     <para>
        ///         The initialization function attempted to reference <see cref="Value"/> recursively.
        ///     </para>
        ///     <para>-or-</para>
        ///     <para>
        ///         The initialization function previously caused an System.OutOfMemoryException
        ///         in a call to <see cref="Value"/> that is thread-safe.
        ///     </para>
        /// </exception>
        /// <returns>The result of calling <see cref="Object.ToString"/> on the 
        /// <see cref="Value"/> property</returns>
        public override string ToString()
        {
            lock (lazyValueLock)
            {
                // Lazy's ToString gives a placeholder text before the value exists, so calling
                // this does not force creation.
                return lazyValue.ToString();
            }
        }

        /// <summary>
        /// Invalidate the cached value and clear it from the cache
        /// </summary>
        public void ClearValue()
        {
            lock (lazyValueLock)
            {
                // IsValueCreated takes the same lock again. This works because Monitor locks are
                // re-entrant on the same thread.
                if (IsValueCreated)
                    lazyValue = CreateLazyValue();
            }
        }

        private Lazy<T> CreateLazyValue()
            => lazyValueLazyFactory();
    }
}
