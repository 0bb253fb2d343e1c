/*
 * Base for request filters. Its helper treats a missing pattern as matching anything and a missing
 * value as matching nothing.
 */
using System.Text.RegularExpressions;

namespace CyroRex.Expose.Net.Client.Routing;

public abstract class Filter
{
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

        // The pattern is not anchored, so "api" matches "/v1/api/x".
        return Regex.Match(value, regexFilter).Success;
    }
}

public abstract class Filter<T> : Filter, IFilter<T>
{
    public abstract bool Matches(T item);
}
