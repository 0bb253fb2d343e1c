/*
 * Matches an item when its string form equals one of a set of values. The escaped values are
 * compiled into one anchored alternation regex. Subclasses supply Serialize, and the regex is
 * built on first use and then reused.
 */
using System.Text.RegularExpressions;

namespace CyroRex.Expose.Net.Client.Routing;

public abstract class OneOfRegexFilter<T> : Filter<T>
{
    private readonly Lazy<Regex?> _lazyRegex;
    private readonly bool _isCaseSensitive;


    protected abstract string? Serialize(T item);

    public OneOfRegexFilter(IEnumerable<T>? items, bool isCaseSensitive = false)
    {
        // items is enumerated only when Regex is first read, not here.
        _lazyRegex = new(() => CreateRegex(items));
        _isCaseSensitive = isCaseSensitive;
    }


    protected Regex? Regex => _lazyRegex.Value;

    private Regex? CreateRegex(IEnumerable<T>? items)
    {
        string? pattern = CreateRegexPattern(items);
        if (pattern is null)
        {
            return null;
        }
        return new(pattern);
    }

    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(items))]
    protected virtual string? CreateRegexPattern(IEnumerable<T>? items)
    {
        string[]? strItems = items?.Select(Serialize)
            .Select(Regex.Escape)
            .ToArray();

        if (strItems is not null)
        {
            string regexMatch = string.Join("|", strItems);

            // For items "GET" and "POST" without case sensitivity, the pattern is
            // "^(?i)(GET|POST)$". An empty set gives "^(?i)()$", which matches only an empty
            // string.
            string pattern = "^";
            if (!_isCaseSensitive)
            {
                pattern += "(?i)";
            }
            pattern += $"({regexMatch})$";
            return pattern;
        }
        return null;
    }

    public override bool Matches(T item)
    {
        // A null items set yields no regex, so every item matches.
        if (Regex is null)
        {
            return true;
        }

        string? str = Serialize(item);
        return str is not null && (Regex?.IsMatch(str) ?? false);
    }
}
