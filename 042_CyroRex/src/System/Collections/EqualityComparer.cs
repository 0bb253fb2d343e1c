using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.ConstrainedExecution;
using CommunityToolkit.Diagnostics;

namespace System.Collections;

/// <summary>
/// Base class for comparing two objects for equality, without defining
/// generic type. This class is not meant to be used to define a
/// new equality comparer; <c>Wrap&lt;T&gt;</c> should be used instead.
/// </summary>
public abstract class EqualityComparer : IEqualityComparer<object>, IEqualityComparer
{
    /// <summary>
    /// Cache of one wrapped default comparer per type. Every read and write happens under a lock on
    /// this dictionary, so it is shared safely across threads.
    /// </summary>
    private static readonly IDictionary<Type, EqualityComparer> Comparers = new Dictionary<Type, EqualityComparer>();

    /// <summary>
    /// Returns default equality comparer for provided type.
    /// The comparer wraps <c>EqualityComparer&lt;T&gt;.Default</c> of the type
    /// and is cached per type.
    /// </summary>
    /// <param name="type">Type</param>
    /// <returns></returns>
    public static EqualityComparer GetDefault(Type type)
    {
        Guard.IsNotNull(type);

        // The lookup and the insert are done together under one lock, so two threads asking for
        // the same type get the same cached instance.
        lock (Comparers)
        {
            if (Comparers.TryGetValue(type, out var comparer)) return comparer;
            // A runtime Type cannot be used as a generic argument directly, so the closed
            // GetDefaultEqualityComparer<T> is built by reflection and invoked.
            comparer = (EqualityComparer)GetDefaultEqualityComparerGenericMethodDefinition.MakeGenericMethod(type).Invoke(null, Array.Empty<object>())!;
            Comparers[type] = comparer;
            return comparer;
        }
    }

    /// <summary>
    /// Resolved once, when the type is initialised. The name lookup must keep matching the
    /// non-public static generic method below.
    /// </summary>
    private static readonly MethodInfo GetDefaultEqualityComparerGenericMethodDefinition = typeof(EqualityComparer)
        .GetMethod(nameof(GetDefaultEqualityComparer), BindingFlags.Static | BindingFlags.DeclaredOnly | BindingFlags.NonPublic)!
        .GetGenericMethodDefinition();

    public static EqualityComparer Wrap<T>(IEqualityComparer<T> equalityComparer)
        => new EqualityComparerWrapper<T>(equalityComparer);

    internal static IEqualityComparer GetDefaultEqualityComparer<T>()
        => Wrap(Generic.EqualityComparer<T>.Default);

    /// <summary>
    /// Gives a typed IEqualityComparer&lt;T&gt; an untyped object face. The object overloads cast
    /// to T, so passing a value of another type throws InvalidCastException.
    /// </summary>
    internal sealed class EqualityComparerWrapper<T> : EqualityComparer, IEqualityComparer<T>
    {
        private readonly IEqualityComparer<T> _equalityComparer;

        public EqualityComparerWrapper(IEqualityComparer<T> equalityComparer)
        {
            _equalityComparer = equalityComparer;
        }

        public bool Equals(T x, T y)
            => _equalityComparer.Equals(x, y);

        public int GetHashCode(T obj)
            => _equalityComparer.GetHashCode(obj);

        public override bool Equals(object x, object y)
            => Equals((T)x, (T)y);

        /// <summary>
        /// With a null argument and a value type T, the cast from null throws.
        /// </summary>
        public override int GetHashCode(object? obj)
            => GetHashCode((T)obj!);
    }

    #region Abstract

    /// <inheritdoc />
    public abstract bool Equals(object x, object y);

    /// <inheritdoc />
    public abstract int GetHashCode(object obj);

    #endregion
}
