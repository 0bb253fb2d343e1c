using System.Reflection;
using CommunityToolkit.Diagnostics;

namespace CyroRex.Diff;

/// <summary>
///     Provides helper extensions methods for the <see cref="MemberInfo" />.
/// </summary>
public static class MemberInfoExtensions
{
    /// <summary>
    /// The cache is shared by every caller and keyed by the member info alone, so each field or
    /// property gets one compiled object-typed getter whatever TSource and TValue are asked for. A
    /// plain Dictionary is used, so every access must go through the lock.
    /// </summary>
    private static readonly IDictionary<MemberInfo, Func<object, object>> _cache = new Dictionary<MemberInfo, Func<object, object>>();

    /// <summary>
    ///     Creates a strong typed getter for the <see cref="FieldInfo" />.
    /// </summary>
    /// <typeparam name="TSource">The source member type.</typeparam>
    /// <typeparam name="TValue">The destination member type.</typeparam>
    /// <param name="self">The member info.</param>
    /// <returns>The member getter.</returns>
    public static Func<TSource, TValue> CreateGetter<TSource, TValue>(this FieldInfo self)
    {
        // Lookup and add happen under one lock. Without it, two threads could both miss the cache
        // and the second Add would throw on the duplicate key.
        lock (_cache)
        {
            if (!_cache.TryGetValue(self, out var value))
            {
                value = MemberInfoHelper.CreateGetter(self);
                _cache.Add(self, value);
            }

            // The cast to TValue happens on each call, not here. A wrong TValue therefore fails
            // only when the getter is invoked, with an InvalidCastException.
            return source => (TValue)value(source);
        }
    }

        
    /// <summary>
    ///     Creates a strong typed getter for the <see cref="PropertyInfo" />.
    /// </summary>
    /// <typeparam name="TSource">The source member type.</typeparam>
    /// <typeparam name="TValue">The destination member type.</typeparam>
    /// <param name="self">The member info.</param>
    /// <returns>The member getter.</returns>
    public static Func<TSource, TValue> CreateGetter<TSource, TValue>(this PropertyInfo self)
    {
        // Checked before locking, because a null key would make the dictionary lookup throw from
        // inside the lock.
        Guard.IsNotNull(self, nameof(self));

        lock (_cache)
        {
            if (!_cache.TryGetValue(self, out var value))
            
            {
                value = MemberInfoHelper.CreateGetter(self);
                _cache.Add(self, value);
            }

            return source => (TValue)value(source);
        }
    }
}
