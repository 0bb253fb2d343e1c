/*
 * Base classes for request filters where a missing criterion means "match everything".
 * MatchesRegex tests a single optional pattern. OneOfFilter tests membership in an optional list.
 * OneOfRegexFilter turns an optional list into one anchored alternation pattern, built on first
 * use.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;

namespace CyroRex.Expose.Net.Routing;

public abstract class Filter
{
    /// <summary>
    /// A null pattern matches any value, including null; a null value fails any non-null pattern.
    /// </summary>
    protected bool MatchesRegex(string? regexFilter, string? value)
    {
        if (regexFilter is null)
        {
            return true;
        }

        if (value is null)
        {
            return false;
        }

        // Unanchored search: "api" matches "/v1/api/x" unless the pattern itself uses ^ or $.
        return Regex.Match(value, regexFilter).Success;
    }
}

public abstract class Filter<T> : Filter, IFilter<T>
{
    public abstract bool Matches(T item);
}

/// <summary>
/// Matches when the item is in the given list, compared with the supplied or default comparer.
/// </summary>
public abstract class OneOfFilter<T> : Filter<T>
{
    private readonly IEqualityComparer<T> _equalityComparer;
    protected IReadOnlyCollection<T>? Items { get; }

    public OneOfFilter(IEnumerable<T>? items, IEqualityComparer<T>? equalityComparer = default)
    {
        // A null list stays null and means "no restriction"; a non-null list is copied, so an
        // empty one matches nothing.
        Items = items is not null ? items.ToList() : default;

        _equalityComparer = equalityComparer ?? EqualityComparer<T>.Default;
    }

    public override bool Matches(T item)
    {
        return Items is null || Items.Contains(item, _equalityComparer);
    }
}

/// <summary>
/// Serializes each candidate to a string and matches the whole input against an alternation of
/// them, case-insensitive by default.
/// </summary>
public abstract class OneOfRegexFilter<T> : Filter<T>
{
    private readonly Lazy<Regex?> _lazyRegex;
    private readonly bool _isCaseSensitive;

    public OneOfRegexFilter(IEnumerable<T>? items, bool isCaseSensitive = false)
    {
        // The items sequence is kept by the closure and only enumerated when Regex is first read;
        // Lazy's default mode builds it once even across threads.
        _lazyRegex = new Lazy<Regex?>(() => CreateRegex(items));
        _isCaseSensitive = isCaseSensitive;
    }

    protected Regex? Regex => _lazyRegex.Value;

    private Regex? CreateRegex(IEnumerable<T>? items)
    {
        var pattern = CreateRegexPattern(items);
        if (pattern is null)
        {
            return default;
        }

        return new Regex(pattern);
    }

    /// <summary>
    /// Example: items serializing to "a.b" and "c", case-insensitive, give "^(?i)(a\.b|c)$". An
    /// empty list gives "^(?i)()$", which matches only the empty string.
    /// </summary>
    [return: NotNullIfNotNull("items")]
    protected virtual string? CreateRegexPattern(IEnumerable<T>? items)
    {
        var strings = items?.Select(Serialize)
                           .Select(Regex.Escape)
                           .ToArray();

        if (strings is not null)
        {
            var pattern = string.Join("|", strings);

            // The ^ and $ anchors force a full-string match, so "ab" does not match a list holding
            // "a".
            var regexPattern = "^";
            if (!_isCaseSensitive)
            {
                regexPattern += "(?i)";
            }
            regexPattern = regexPattern + "(" + pattern + ")$";

            return regexPattern;
        }

        return default;
    }

    protected abstract string Serialize(T item);

    /// <summary>
    /// With no items list there is no pattern, and every item matches.
    /// </summary>
    public override bool Matches(T item)
    {
        if (Regex is null)
        {
            return true;
        }

        var input = Serialize(item);

        return Regex?.IsMatch(input) ?? false;
    }
}
