using System.Linq.Expressions;
using CommunityToolkit.Diagnostics;
using CyroRex.Collections.Comparers;

namespace CyroRex.Diff;

/// <summary>
///     Represents reusable differences between object members.
/// </summary>
/// <typeparam name="T">The object type.</typeparam>
/// <typeparam name="TKey" >The key type of members.</typeparam>
public class ObjectDelta<TKey, T> : Delta<T> where T : class
{
    /// <summary>
    /// Owns the member-key-to-delta map, so each member's delta is built once and reused by later
    /// For calls.
    /// </summary>
    private protected ObjectDeltaMemberMapper<T, TKey> Mapper { get; }

    /// <summary>
    ///     Initializes a new instance of the <see cref="ObjectDelta{T,TKey}" /> class.
    /// </summary>
    /// <param name="newValue">The new value.</param>
    /// <param name="originalValue">The original value.</param>
    /// <param name="valueComparer">The object value comparer.</param>
    /// <param name="keyComparer">The key member comparer.</param>
    protected internal ObjectDelta(DeltaValue<T>? newValue, DeltaValue<T>? originalValue, IEqualityComparer<T>? valueComparer = null, IEqualityComparer<TKey>? keyComparer = null) : base(newValue, originalValue, valueComparer)
    {
        // Null key comparer falls back to default equality, so member keys are never compared by a
        // null comparer.
        Mapper = new ObjectDeltaMemberMapper<T, TKey>(newValue, originalValue, keyComparer ?? EqualityComparer<TKey>.Default);
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="ObjectDelta{T,TKey}" /> class.
    /// </summary>
    /// <param name="status">The delta status.</param>
    /// <param name="newValue">The new value.</param>
    /// <param name="originalValue">The original value.</param>
    /// <param name="keyComparer">The key member comparer.</param>
    protected internal ObjectDelta(DeltaState status, DeltaValue<T>? newValue, DeltaValue<T>? originalValue, IEqualityComparer<TKey>? keyComparer = null) : base(status, newValue, originalValue)
    {
        Mapper = new ObjectDeltaMemberMapper<T, TKey>(newValue, originalValue, keyComparer ?? EqualityComparer<TKey>.Default);
    }

    /// <inheritdoc />
    public override bool IsChanged()
    {
        // An added or removed object is a change even with no registered members; an updated
        // object only when at least one member delta reports a change.
        return HasStatus(DeltaState.Created) || HasStatus(DeltaState.Deleted) || (HasStatus(DeltaState.Updated) && Mapper.Entries.Any(i => i.Value.IsChanged()));
    }

    /// <summary>
    ///     Gets the readonly map of the members <see cref="Delta" /> entries.
    /// </summary>
    public IReadOnlyDictionary<TKey, Delta> GetEntries()
    {
        // A read-only view over the live map. Members registered later through For also appear in
        // it.
        return Mapper.Entries.AsReadOnly();
    }
        
    /// <summary>
    /// Shared default factory. It ignores the comparer and builds a plain delta from the given
    /// state and values.
    /// </summary>
    internal static Delta<TValue> CreateDelta<TValue>(DeltaState state, DeltaValue<TValue>? newValue, DeltaValue<TValue>? originalValue, IEqualityComparer<TValue>? valueEqualityComparer = null)
    {
        return new Delta<TValue>(state, newValue, originalValue);
    }

    /// <summary>
    ///     Returns a member <see cref="Delta" /> for the specified member.
    /// </summary>
    /// <param name="key">The member key.</param>
    /// <param name="memberValueGetter">The member value auto getter.</param>
    /// <param name="deltaFactory">The delta factory.</param>
    /// <param name="comparer">The member value comparer.</param>
    /// <returns>The member delta.</returns>
    /// <typeparam name="TValue">The member value type.</typeparam>
    /// <typeparam name="TDelta">The member delta type.</typeparam>
    /// <typeparam name="TMember">The member type.</typeparam>
    /// <exception cref="ArgumentNullException">
    ///     Thrown when member expression or the value getter are not specified.
    /// </exception>
    protected internal TDelta For<TDelta, TValue, TMember>(TKey key, Func<T, DeltaValue<TValue>?> memberValueGetter, DeltaFactoryDelegate<TDelta, TValue, TMember> deltaFactory, IEqualityComparer<TValue>? comparer = null) where TDelta : Delta<TMember>
    {
        // Wraps the typed comparer so the mapper can compare untyped DeltaValue instances. The
        // cast inside the factory unwraps it again, so the mapper must pass this same comparer
        // through.
        var effectiveValueComparer = new DeltaValueEqualityComparer<TValue>(comparer);

        // The factory cast assumes the mapper hands back the comparer passed here. The mapper's
        // null fallback is only used when this argument is null, which it never is here.
        return (TDelta) For(key, (o, _) => memberValueGetter(o), (s, n, o, _) => deltaFactory(s, CreateDeltaValue<TValue>(n), CreateDeltaValue<TValue>(o), ((DeltaValueEqualityComparer<TValue>)_).InnerComparer), effectiveValueComparer);
    }

    private static DeltaValue<TValue>? CreateDeltaValue<TValue>(DeltaValue? deltaValue)
    {
        // Keeps null as "no value". A non-null value of another generic type throws
        // InvalidCastException.
        return deltaValue == null ? null : (DeltaValue<TValue>)deltaValue;
    }

    /// <summary>
    ///     Returns a member <see cref="Delta" /> for the specified member.
    /// </summary>
    /// <param name="memberKey">The member key.</param>
    /// <param name="memberValueGetter">The member value auto getter.</param>
    /// <param name="deltaFactory">The delta factory.</param>
    /// <param name="equalityComparer">The member value comparer.</param>
    /// <returns>The member delta.</returns>
    /// <exception cref="ArgumentNullException">
    ///     Thrown when member expression or the value getter are not specified.
    /// </exception>
    protected internal Delta For(TKey memberKey, Func<T, TKey, DeltaValue?> memberValueGetter, DeltaFactoryDelegate? deltaFactory = null, IEqualityComparer<DeltaValue>? equalityComparer = null)
    {
        // A key that is already mapped returns the stored delta, and the getter, factory and
        // comparer given now are ignored.
        return Mapper.For(memberKey, memberValueGetter, deltaFactory, equalityComparer);
    }
}

/// <summary>
///     Represents reusable differences between object members.
/// </summary>
/// <typeparam name="T">The object type.</typeparam>
public class ObjectDelta<T> : ObjectDelta<string, T> where T : class
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="ObjectDelta{T}" /> class.
    /// </summary>
    /// <param name="newValue">The new value.</param>
    /// <param name="originalValue">The original value.</param>
    /// <param name="equalityComparer">The object value comparer.</param>
    protected internal ObjectDelta(DeltaValue<T>? newValue, DeltaValue<T>? originalValue, IEqualityComparer<T>? equalityComparer = null) : base(newValue, originalValue, equalityComparer, StringComparer.Ordinal)
    {
        
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="ObjectDelta{T}" /> class.
    /// </summary>
    /// <param name="status">The delta status.</param>
    /// <param name="newValue">The new value.</param>
    /// <param name="originalValue">The original value.</param>
    protected internal ObjectDelta(DeltaState status, DeltaValue<T>? newValue, DeltaValue<T>? originalValue) : base(status, newValue, originalValue, StringComparer.Ordinal)
    {
        
    }

    /// <summary>
    ///     Returns a member <see cref="Delta" /> for the specified collection member.
    /// </summary>
    /// <param name="memberExpression">The member expression.</param>
    /// <param name="elementDeltaFactory">A function that creates a member element delta.</param>
    /// <param name="collectionComparer">The member comparer.</param>
    /// <typeparam name="TMember">The collection type.</typeparam>
    /// <typeparam name="TElement">The collection element type.</typeparam>
    protected ListDelta<TMember, TElement, Delta<TElement>> ForAll<TMember, TElement>(Expression<Func<T, TMember>> memberExpression, DeltaFactoryDelegate<Delta<TElement>, TElement> elementDeltaFactory, CollectionComparer<TElement>? collectionComparer = null) where TMember : class, IReadOnlyList<TElement> => ForAll<Delta<TElement>, TMember, TElement>(memberExpression, elementDeltaFactory, collectionComparer);

    /// <summary>
    ///     Returns a member <see cref="Delta" /> for the specified collection member.
    /// </summary>
    /// <param name="memberExpression">The member expression.</param>
    /// <param name="elementDeltaFactory">A function that creates a member element delta.</param>
    /// <param name="collectionComparer">The member comparer.</param>
    /// <typeparam name="TElementDelta">The collection element <see cref="Delta"/> type.</typeparam>
    /// <typeparam name="TMember">The collection type.</typeparam>
    /// <typeparam name="TElement">The collection element type.</typeparam>
    protected ListDelta<TMember, TElement, TElementDelta> ForAll<TElementDelta, TMember, TElement>(Expression<Func<T, TMember>> memberExpression, DeltaFactoryDelegate<TElementDelta, TElement> elementDeltaFactory, CollectionComparer<TElement>? collectionComparer = null) where TElementDelta : Delta<TElement> where TMember : class, IReadOnlyList<TElement>
    {
        Guard.IsNotNull(elementDeltaFactory, nameof(elementDeltaFactory));

        // The list's element comparer comes from the collection comparer, or default element
        // equality when none is given. The collection comparer itself decides the list member's
        // own status.
        return For<ListDelta<TMember, TElement, TElementDelta>, TMember>(memberExpression, (s, n, o, _) => new ListDelta<TMember, TElement, TElementDelta>(s, n, o, elementDeltaFactory, collectionComparer?.ElementEqualityComparer ?? EqualityComparer<TElement>.Default), collectionComparer);
    }

    /// <summary>
    ///     Returns a member <see cref="Delta" /> for the specified collection member.
    /// </summary>
    /// <param name="memberExpression">The member expression.</param>
    /// <param name="deltaFactory">The member delta factory.</param>
    /// <param name="elementDeltaFactory">The item delta factory.</param>
    /// <param name="collectionComparer">The item value comparer.</param>
    /// <typeparam name="TDelta">The collection <see cref="ListDelta{TSource,TElement,TElementDelta}"/> type.</typeparam>
    /// <typeparam name="TElementDelta">The collection item <see cref="Delta"/> type.</typeparam>
    /// <typeparam name="TMember">The collection type.</typeparam>
    /// <typeparam name="TElement">The collection item type.</typeparam>
    protected TDelta ForAll<TDelta, TElementDelta, TMember, TElement>(Expression<Func<T, TMember>> memberExpression, ListDeltaFactoryDelegate<TDelta, TMember, TElement, TElementDelta> deltaFactory, DeltaFactoryDelegate<TElementDelta, TElement> elementDeltaFactory, CollectionComparer<TElement>? collectionComparer = null) where TDelta : ListDelta<TMember, TElement, TElementDelta> where TElementDelta : Delta<TElement> where TMember : class, IReadOnlyList<TElement>
    {
        Guard.IsNotNull(deltaFactory, nameof(deltaFactory));
        Guard.IsNotNull(elementDeltaFactory, nameof(elementDeltaFactory));

        // Same as above, but the caller's factory builds the list delta, so a ListDelta subtype
        // can be returned.
        return For<TDelta, TMember>(memberExpression, (s, n, o, _) => deltaFactory(s, n, o, elementDeltaFactory, collectionComparer?.ElementEqualityComparer ?? EqualityComparer<TElement>.Default), collectionComparer);
    }

    /// <summary>
    ///     Returns a member <see cref="Delta" /> for the specified collection member.
    /// </summary>
    /// <param name="memberExpression">The member expression.</param>
    /// <param name="deltaFactory">The member delta factory.</param>
    /// <param name="collectionComparer">The item value comparer.</param>
    /// <typeparam name="TDelta">The collection <see cref="ListDelta{TSource,TElement}"/> type.</typeparam>
    /// <typeparam name="TMember">The collection type.</typeparam>
    /// <typeparam name="TElement">The collection item type.</typeparam>
    protected TDelta ForAll<TDelta, TMember, TElement>(Expression<Func<T, TMember>> memberExpression, ListDeltaFactoryDelegate<TDelta, TMember, TElement> deltaFactory, CollectionComparer<TElement>? collectionComparer = null) where TDelta : Delta<TMember> where TMember : class, IReadOnlyList<TElement>
    {
        Guard.IsNotNull(deltaFactory, nameof(deltaFactory));

        return For<TDelta, TMember>(memberExpression, (s, n, o, _) => deltaFactory(s, n, o, collectionComparer), collectionComparer);
    }

    /// <summary>
    ///     Returns a member <see cref="Delta" /> for the specified collection member.
    /// </summary>
    /// <param name="memberExpression">The member expression.</param>
    /// <param name="deltaFactory">The member delta factory.</param>
    /// <param name="elementEqualityComparer">The element value equality comparer.</param>
    /// <typeparam name="TDelta">The collection delta type.</typeparam>
    /// <typeparam name="TMember">The collection type.</typeparam>
    /// <typeparam name="TElement">The collection item type.</typeparam>
    protected TDelta ForAll<TDelta, TMember, TElement>(Expression<Func<T, TMember>> memberExpression, CollectionDeltaFactoryDelegate<TDelta, TMember, TElement> deltaFactory, IEqualityComparer<TElement>? elementEqualityComparer = null) where TDelta : Delta<TMember> where TMember : class, IEnumerable<TElement>
    {
        Guard.IsNotNull(deltaFactory, nameof(deltaFactory));
        // Order-insensitive comparison: a reordered collection with the same elements counts as
        // unchanged at the member level.
        var collectionComparer = CollectionComparer.Irrespective(elementEqualityComparer ?? EqualityComparer<TElement>.Default);

        return For<TDelta, TMember>(memberExpression, (s, n, o, _) => deltaFactory(s, n, o, collectionComparer), collectionComparer);
    }
        
    /// <summary>
    ///     Returns a member <see cref="Delta" /> for the specified member.
    /// </summary>
    /// <param name="memberExpression">The member expression.</param>
    /// <param name="comparer">The member value comparer.</param>
    /// <returns>The member delta.</returns>
    /// <typeparam name="TMember">The member type.</typeparam>
    /// <exception cref="ArgumentNullException">
    ///     Thrown when member expression or the value getter are not specified.
    /// </exception>
    protected Delta<TMember> For<TMember>(Expression<Func<T, TMember>> memberExpression, IEqualityComparer<TMember>? comparer = null)
    {
        // Uses the shared CreateDelta, which produces a plain Delta of the member type.
        return For<Delta<TMember>, TMember>(memberExpression, CreateDelta<TMember>, comparer);
    }

    /// <summary>
    ///     Returns a member <see cref='Delta' /> for the specified member.
    /// </summary>
    /// <param name="memberExpression">The member expression.</param>
    /// <param name="deltaFactory">The member delta factory.</param>
    /// <param name="comparer">The member value comparer.</param>
    /// <returns>The member delta.</returns>
    /// <typeparam name="TMember">The member type.</typeparam>
    /// <typeparam name="TDelta">The member delta type.</typeparam>
    /// <exception cref="ArgumentNullException">
    ///     Thrown when member expression or the value getter are not specified.
    /// </exception>
    protected TDelta For<TDelta, TMember>(Expression<Func<T, TMember>> memberExpression, DeltaFactoryDelegate<TDelta, TMember> deltaFactory, IEqualityComparer<TMember>? comparer = null) where TDelta : Delta<TMember>
    {
        Guard.IsNotNull(memberExpression, nameof(memberExpression));
        Guard.IsNotNull(deltaFactory, nameof(deltaFactory));

        return For<TDelta, TMember, TMember>(memberExpression, (s, n, o, c) => deltaFactory(s, n, o, c), comparer);
    }

    /// <summary>
    ///     Returns a member <see cref="Delta" /> for the specified member.
    /// </summary>
    /// <param name="memberExpression">The member expression.</param>
    /// <param name="deltaFactory">The member delta factory.</param>
    /// <param name="comparer">The member value comparer.</param>
    /// <returns>The member delta.</returns>
    /// <typeparam name="TDelta">The member delta type.</typeparam>
    /// <typeparam name="TValue">The member value type.</typeparam>
    /// <typeparam name="TMember">The member type.</typeparam>
    /// <exception cref="ArgumentNullException">
    ///     Thrown when member expression or the value getter are not specified.
    /// </exception>
    protected TDelta For<TDelta, TValue, TMember>(Expression<Func<T, TValue>> memberExpression, DeltaFactoryDelegate<TDelta, TValue, TMember> deltaFactory, IEqualityComparer<TValue>? comparer = null) where TDelta : Delta<TMember>
    {
        Guard.IsNotNull(memberExpression, nameof(memberExpression));

        // The member's Name is the key, compared ordinally. Two expressions naming the same member
        // share one delta.
        var memberInfo = memberExpression.GetMemberInfo();
        var accessor = MemberAccessor.From(memberInfo);

        // Reads the same name from both objects, so old and new values come from the same member.
        return For(memberInfo.Name, o => GetMemberValue<TValue>(o, accessor), deltaFactory, comparer);
    }

    private static DeltaValue<TValue> GetMemberValue<TValue>(T obj, MemberAccessor memberAccessor)
    {
        // Builds the getter on every read. The accessor's own cost applies each time.
        var getter = memberAccessor.CreateGetter<T, TValue>();
        // The value is wrapped even when it is null, so a null member of an existing object is
        // reported as present, not missing.
        return new DeltaValue<TValue>(getter(obj));
    }
}
