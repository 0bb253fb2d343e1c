/*
 * Turns a metadata scope's children into a List whose keys are integer indexes. Each child becomes
 * an element in one of three ways: a factory applied to its leaf value, a new TElement that binds
 * itself, or a supplied binder. All three paths collect key/element pairs and pass them to the
 * shared ToList(items), which parses the keys, sorts them and requires them to run from 0 to n-1.
 * The public raw-metadata methods forward to the internal generic ones and use GetChildren as the
 * children source.
 */
using CommunityToolkit.Diagnostics;
using System.Globalization;


namespace CyroRex.Metadata.Binding;

public static class ReadOnlyRawMetaScopeExtensions
{
    public static List<TElement> ToList<TElement>(this IReadOnlyRawMetaScope self, Func<RawMetaValue, TElement> elementFactory)
        => ReadOnlyMetaScopeOfTValueExtensions.ToList<RawMetaValue, TElement>(self, elementFactory);

    public static List<TElement> ToList<TElement>(this IReadOnlyRawMetaScope self)
        where TElement : class, IRawMetaBindable, new()
    {
        Guard.IsNotNull(self);

        return self.ToList<IReadOnlyRawMetaScope, IReadOnlyRawMeta, RawMetaValue, TElement>(s => s.GetChildren());
    }

    public static List<TElement> ToList<TElement>(this IReadOnlyRawMetaScope self, IRawMetaBinder<TElement> binder)
        where TElement : class, new()
    {
        Guard.IsNotNull(self);

        return self.ToList<IReadOnlyRawMetaScope, IReadOnlyRawMeta, RawMetaValue, TElement>(s => s.GetChildren(), binder);
    }
}

internal static class ReadOnlyMetaScopeOfTValueExtensions
{
    /// <summary>
    /// True when the scope has at least one child; a childless scope counts as simple even if its
    /// Value is null.
    /// </summary>
    internal static bool IsComplex<TValue>(this IReadOnlyMetaScope<TValue> self)
        where TValue : struct, IMetaValue
    {
        Guard.IsNotNull(self);

        return self.GetChildren().Any();
    }

    internal static List<TElement> ToList<TValue, TElement>(this IReadOnlyMetaScope<TValue> self, Func<TValue, TElement> elementFactory)
        where TValue : struct, IMetaValue
    {
        Guard.IsNotNull(self);
        Guard.IsNotNull(elementFactory);

        var children = self.GetChildren();

        var elements = new List<KeyValuePair<string, TElement>>();

        foreach (var child in children)
        {
            // Only leaves can go through the value factory; a child that has its own children
            // throws MetaBindingException.
            if (child.IsComplex())
            {
                throw new MetaBindingException($"Unable to bind complex value to type '{typeof(TElement)}'.");
            }

            // Reading Nullable.Value on a leaf with no value throws InvalidOperationException.
            var element = elementFactory(child.Value!.Value);

            elements.Add(new(child.Key, element));
        }

        return ToList(elements);
    }

    /// <summary>
    /// TMetaScope must also be a TMeta so that each child scope can be cast and passed to
    /// TElement.Bind; childrenFactory supplies the children so raw callers can pass the narrower
    /// GetChildren.
    /// </summary>
    internal static List<TElement> ToList<TMetaScope, TMeta, TValue, TElement>(this TMetaScope self, Func<TMetaScope, IEnumerable<TMetaScope>> childrenFactory)
        where TMetaScope : IReadOnlyMetaScope<TValue>, TMeta
        where TMeta : IReadOnlyMeta<TValue>
        where TValue : struct, IMetaValue
        where TElement : class, IMetaBindable<TMeta, TValue>, new()
    {
        Guard.IsNotNull(self);
        Guard.IsNotNull(childrenFactory);

        var children = childrenFactory(self);

        var elements = new List<KeyValuePair<string, TElement>>();

        foreach (var child in children)
        {
            var element = new TElement();

            element.Bind((TMeta)child);

            elements.Add(new(child.Key, element));
        }

        return ToList(elements);
    }

    /// <summary>
    /// Works like the bindable overload, but an external binder fills each freshly constructed
    /// element, so TElement need not implement IMetaBindable.
    /// </summary>
    internal static List<TElement> ToList<TMetaScope, TMeta, TValue, TElement>(this TMetaScope self, Func<TMetaScope, IEnumerable<TMetaScope>> childrenFactory, IMetaBinder<TElement, TMeta, TValue> binder)
        where TMetaScope : IReadOnlyMetaScope<TValue>, TMeta
        where TMeta : IReadOnlyMeta<TValue>
        where TValue : struct, IMetaValue
        where TElement : class, new()
    {
        Guard.IsNotNull(self);
        Guard.IsNotNull(childrenFactory);
        Guard.IsNotNull(binder);

        var children = childrenFactory(self);

        var elements = new List<KeyValuePair<string, TElement>>();

        foreach (var child in children)
        {
            var element = new TElement();

            binder.Bind(element, (TMeta)child);

            elements.Add(new(child.Key, element));
        }

        return ToList(elements);
    }

    /// <summary>
    /// Keys may arrive in any order: for keys "2","0","1" the sorted entries are 0,1,2, the first
    /// is 0 and the last is 2, which equals count-1, so the list is built; keys "0","2" give a last
    /// index of 2 against a count of 2 and throw ArgumentException.
    /// </summary>
    internal static List<TElement> ToList<TElement>(IEnumerable<KeyValuePair<string, TElement>> items)
    {
        var orderedEntries = ParseListEntries(items)
            .OrderBy(i => i.Key)
            .ToList();

        // An empty scope yields an empty list instead of failing the index check below.
        if (orderedEntries.Count == 0)
        {
            return new List<TElement>();
        }

        var firstIndex = orderedEntries.First().Key;
        var lastIndex = orderedEntries.Last().Key;

        if (firstIndex != 0 || lastIndex != orderedEntries.Count - 1)
        {
            throw new ArgumentException("Indexes of list items must be continuous and start with 0.");
        }

        List<TElement> list = new(lastIndex + 1);

        foreach (var entry in orderedEntries)
        {
            // Entries arrive in ascending key order, so for a continuous run each Insert lands at
            // the current end of the list.
            list.Insert(entry.Key, entry.Value);
        }

        return list;
    }

    /// <summary>
    /// NumberStyles.None with invariant culture accepts only plain digits, so "-1", " 1", "+1" or a
    /// value too large for int throw FormatException; parsing is lazy and runs as the caller
    /// enumerates.
    /// </summary>
    private static IEnumerable<KeyValuePair<int, TElement>> ParseListEntries<TElement>(IEnumerable<KeyValuePair<string, TElement>> items)
    {
        foreach ((var key, TElement element) in items)
        {
            if (!int.TryParse(key, NumberStyles.None, CultureInfo.InvariantCulture, out var parsedKey))
            {
                throw new FormatException($"Unable to parse '{key}' as list index.");
            }

            yield return new(parsedKey, element);
        }
    }
}
