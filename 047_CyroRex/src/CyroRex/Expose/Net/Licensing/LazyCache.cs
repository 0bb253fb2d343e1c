namespace CyroRex.Expose.Net.Licensing;

/// <summary>
/// Exposes lazy value, which can be invalidated.
/// </summary>
internal sealed class LazyCache<T>
{
    /// <summary>
    /// A factory of Lazy instances rather than one Lazy, so Invalidate can drop the value and the
    /// next read builds it anew.
    /// </summary>
    private readonly Func<Lazy<T>> _lazyFactory;
    private Lazy<T>? _lazy;

    private Lazy<T> Lazy
    {
        // Not synchronized: two threads racing after Invalidate may each build a Lazy; the last
        // assignment wins.
        get { return _lazy ?? ( _lazy = _lazyFactory() ); }
    }

    public LazyCache()
    {
        _lazyFactory = () => new Lazy<T>();
    }

    public LazyCache( bool isThreadSafe )
    {
        _lazyFactory = () => new Lazy<T>( isThreadSafe );
    }

    public LazyCache( Func<T> valueFactory )
    {
        _lazyFactory = () => new Lazy<T>( valueFactory );
    }

    public LazyCache( LazyThreadSafetyMode mode )
    {
        _lazyFactory = () => new Lazy<T>( mode );
    }

    public LazyCache( Func<T> valueFactory, bool isThreadSafe )
    {
        _lazyFactory = () => new Lazy<T>( valueFactory, isThreadSafe );
    }

    public LazyCache( Func<T> valueFactory, LazyThreadSafetyMode mode )
    {
        _lazyFactory = () => new Lazy<T>( valueFactory, mode );
    }

    /// <summary>
    /// Returns true if value is created.
    /// </summary>
    public bool IsValueCreated => Lazy.IsValueCreated;

    /// <summary>
    /// Creates the value on demand. Value is created only once, unless it's invalidated.
    /// </summary>
    public T Value => Lazy.Value;

    /// <summary>
    /// Invalidates the Lazy object, so that a new instance of Lazy object is created.
    /// </summary>
    public void Invalidate()
    {
        // The current value is kept by any caller already holding it; only later reads recompute.
        _lazy = null;
    }
}
