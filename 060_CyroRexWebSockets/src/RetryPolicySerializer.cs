/*
 * Converts retry policies to and from strings in two shapes: a full form that names the policy
 * kind ("finite:00:00:01,") and a minimal form that holds only the interval list, from which the
 * kind is inferred on reading. The configured Format picks one shape, and the Prefer variants fall
 * back to the other when the first fails. Intervals are joined and split with IntervalSeparator
 * and use IntervalFormat and FormatProvider; a null interval is written as an empty item. Only
 * sequential-based policies have a built-in text form.
 */
using CommunityToolkit.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.WebSockets;

public class RetryPolicySerializer
{
    public RetryPolicySerializer() : this(new RetryPolicySerializerOptions())
    {
    }

    /// <summary>
    /// Copies the option values once, so later changes to the options object do not affect this
    /// serializer.
    /// </summary>
    public RetryPolicySerializer(RetryPolicySerializerOptions options)
    {
        Guard.IsNotNull(options);

        IntervalSeparator = options.IntervalSeparator;
        Format = options.Format;
        FormatProvider = options.FormatProvider;
        IntervalFormat = options.IntervalFormat;
        IntervalSeparator = options.IntervalSeparator;
    }

    /// <summary>
    /// Uses the default options: full format, comma separator, no interval format and no format
    /// provider.
    /// </summary>
    public static readonly RetryPolicySerializer Default = new();

    public char IntervalSeparator { get; }

    public string? IntervalFormat { get; }

    private RetryPolicySerializationFormat Format { get; }

    public IFormatProvider? FormatProvider { get; }

    public virtual bool TrySerialize(RetryPolicy policy, out string? value)
    {
        // Full and Minimal try one shape only. PreferFull and PreferMinimal also try the other
        // shape if the first returns false. For example, a custom policy under PreferMinimal fails
        // the minimal shape, then reaches the full-form hook, which returns false by default.
        return Format switch
        {
            RetryPolicySerializationFormat.Full or RetryPolicySerializationFormat.PreferFull => TrySerializeFull(policy, out value) || Format == RetryPolicySerializationFormat.PreferFull && TrySerializeMinimal(policy, out value),
            RetryPolicySerializationFormat.Minimal or RetryPolicySerializationFormat.PreferMinimal => TrySerializeMinimal(policy, out value) || Format == RetryPolicySerializationFormat.PreferMinimal && TrySerializeFull(policy, out value),
            _ => throw new NotSupportedException($"Format '{Format}' is not supported."),
        };
    }

    protected virtual bool TrySerializeFull(RetryPolicy policy, out string? value)
    {
        value = null;

        // Case order matters. ImmediatePolicy derives from InfiniteRetryPolicy, and every
        // interval-based type derives from SequentialRetryPolicy, so the more specific types are
        // tested first; otherwise an immediate policy would be written as "infinite:00:00:00".
        switch (policy)
        {
            case NoneRetryPolicy:
                value = PolicyNames.None;
                return true;
            case ImmediatePolicy:
                value = PolicyNames.Immediate;
                return true;
            case InfiniteRetryPolicy policyValue:
                // Full form writes intervals with IntervalFormat and FormatProvider; nulls become
                // empty items.
                value = $"{PolicyNames.Infinite}:{Serialize(policyValue.Intervals)}";
                return true;
            case FiniteRetryPolicy policyValue:
                // The stored list already ends in null, so [1s, 2s] is written as
                // "finite:00:00:01,00:00:02," with a trailing empty item.
                value = $"{PolicyNames.Finite}:{Serialize(policyValue.Intervals)}";
                return true;
            case SequentialRetryPolicy policyValue:
                value = $"{PolicyNames.Sequential}:{Serialize(policyValue.Intervals)}";
                return true;
            default:
                // Custom delegate policies and any other types outside the built-in hierarchy go
                // to an overridable hook.
                return TrySerializeFullPolicy(policy, out value);
        }
    }

    protected virtual bool TrySerializeFullPolicy(IRetryPolicy policy, out string? value)
    {
        value = null;
        return false;
    }

    [return: NotNullIfNotNull("intervals")]
    protected virtual string? Serialize(IEnumerable<TimeSpan?>? intervals)
    {
        if (intervals is null)
            return null;

        // string.Join writes a null element as an empty string, which is how null intervals become
        // empty items.
        return string.Join(IntervalSeparator, intervals.Select(i => i is { } interval ? interval.ToString(IntervalFormat, FormatProvider) : null));
    }

    protected virtual bool TrySerializeMinimal(RetryPolicy policy, out string? value)
    {
        if (policy is not SequentialRetryPolicy policyValue)
        {
            value = null;
            return false;
        }

        // A NoneRetryPolicy has a null list, so it is written as a null string while still
        // reporting success.
        var intervals = policyValue.Intervals;

        if (intervals is not null)
        {
            // Writes only the intervals: infinite [1s, 5s] becomes "00:00:01,00:00:05" and
            // immediate becomes "00:00:00". The policy kind is recovered from this shape on
            // reading.
            var serialized = intervals.Select(i => i is { } interval ? interval.ToString(IntervalFormat, FormatProvider) : null).ToList();
            value = string.Join(IntervalSeparator, serialized);
        }
        else
        {
            value = null;
        }

        return true;
    }

    public virtual bool TryDeserialize(string text, [NotNullWhen(true)] out RetryPolicy? policy)
    {
        return Format switch
        {
            RetryPolicySerializationFormat.Full or RetryPolicySerializationFormat.PreferFull => TryDeserializeFull(text, out policy) || Format == RetryPolicySerializationFormat.PreferFull && TryDeserializeMinimal(text, out policy),
            RetryPolicySerializationFormat.Minimal or RetryPolicySerializationFormat.PreferMinimal => TryDeserializeMinimal(text, out policy) || Format == RetryPolicySerializationFormat.PreferMinimal && TryDeserializeFull(text, out policy),
            _ => throw new NotSupportedException($"Format '{Format}' is not supported."),
        };
    }

    protected virtual bool TryDeserializeFull(string text, [NotNullWhen(true)] out RetryPolicy? policy)
    {
        // Names are matched ordinally, so the case must match exactly.
        if (StringComparer.Ordinal.Equals(text, PolicyNames.None))
        {
            policy = RetryPolicy.None();
            return true;
        }

        if (StringComparer.Ordinal.Equals(text, PolicyNames.Immediate))
        {
            policy = RetryPolicy.Immediate();
            return true;
        }

        // Infinite lists reject empty items, because every entry is then cast to a non-null
        // TimeSpan.
        if (text.HasPrefix($"{PolicyNames.Infinite}:", StringComparison.Ordinal, out var intervalString) && TryParseTimeSpans(intervalString, allowNull: false, out var intervals))
        {
            policy = RetryPolicy.Infinite(intervals.Cast<TimeSpan>().ToArray());
            return true;
        }

        if (text.HasPrefix($"{PolicyNames.Finite}:", StringComparison.Ordinal, out intervalString) && TryParseTimeSpans(intervalString, allowNull: true, out intervals))
        {
            // The parsed list is passed as is, trailing null included. A shape the constructor
            // rejects, such as a gap before a real delay, throws ArgumentException instead of
            // returning false.
            policy = new FiniteRetryPolicy(intervals);
            return true;
        }

        if (text.HasPrefix($"{PolicyNames.Sequential}:", StringComparison.Ordinal, out intervalString) && TryParseTimeSpans(intervalString, allowNull: true, out intervals))
        {
            policy = new SequentialRetryPolicy(intervals);
            return true;
        }

        policy = null;
        return false;
    }

    /// <summary>
    /// Infers the policy kind from the parsed list, reversing TrySerializeMinimal. A null text or a
    /// single empty item gives None, a single zero gives Immediate, all values gives Infinite, all
    /// values followed by one final empty item gives Finite, and anything else gives Sequential.
    /// </summary>
    protected virtual bool TryDeserializeMinimal(string? text, [NotNullWhen(true)] out RetryPolicy? policy)
    {
        if (text is null)
        {
            // special case: null value means no reconnect happens
            policy = RetryPolicy.None();
            return true;
        }

        if (!TryParseTimeSpans(text, allowNull: true, out var intervals))
        {
            policy = null;
            return false;
        }

        // Split always returns at least one item, so the array is never empty and last is the real
        // final entry.
        var last = intervals.LastOrDefault();

        if (intervals.Length == 1)
        {
            if (!last.HasValue)
            {
                policy = RetryPolicy.None();
                return true;
            }
            else if (last is { } value && value == TimeSpan.Zero)
            {
                policy = RetryPolicy.Immediate();
                return true;
            }
        }

        // For example, "00:00:01,00:00:02," parses to [1s, 2s, null]. The rest, [1s, 2s], has all
        // values and the last entry is null, so Finite([1s, 2s]) adds the trailing null back
        // itself.
        var restIntervals = intervals.Take(intervals.Length - 1).ToArray();
        var allIntervalsProvided = restIntervals.All(i => i.HasValue);

        if (allIntervalsProvided)
        {
            if (last.HasValue)
            {
                // A single non-zero value such as "00:00:05" also lands here, because the rest is
                // empty and All is true, giving Infinite([5s]).
                policy = RetryPolicy.Infinite(intervals.Cast<TimeSpan>().ToArray());
                return true;
            }
            else if (!last.HasValue)
            {
                policy = RetryPolicy.Finite(restIntervals.Cast<TimeSpan>().ToArray());
                return true;
            }
        }

        // Lists with an inner empty item, such as [1s, null, 2s], keep their exact shape.
        policy = RetryPolicy.Sequential(intervals);
        return true;
    }

    /// <summary>
    /// Throws FormatException when no applicable shape parses. Exceptions thrown by policy
    /// constructors pass through unchanged.
    /// </summary>
    public virtual RetryPolicy Deserialize(string text)
    {
        if (TryDeserialize(text, out var policy))
            return policy;

        throw new FormatException("Unable to deserialize policy.");
    }

    private static bool TryParseTimeSpan(string? text, string? format, IFormatProvider? formatProvider, out TimeSpan? result)
    {
        if (string.IsNullOrEmpty(text))
        {
            result = null;
            return true;
        }

        // With a format set, only that exact format is accepted, with no fallback to general
        // parsing.
        if (format is not null && TimeSpan.TryParseExact(text, format, formatProvider, out var exactTimeSpan))
        {
            result = exactTimeSpan;
            return true;
        }

        if (format is null && TimeSpan.TryParse(text, formatProvider, out var parsedTimeSpan))
        {
            result = parsedTimeSpan;
            return true;
        }

        result = null;
        return false;
    }

    private bool TryParseTimeSpans(string text, bool allowNull, [NotNullWhen(true)] out TimeSpan?[]? result)
    {
        Guard.IsNotNull(text);

        // Splitting keeps empty items, so "a,,b" yields three items and the middle one becomes
        // null.
        var items = text.Split(IntervalSeparator).ToList();
        var intervals = new TimeSpan?[items.Count];

        for (int i = 0; i < items.Count; i++)
        {
            if (!TryParseTimeSpan(items[i], IntervalFormat, FormatProvider, out var timespan))
            {
                result = null;
                return false;
            }
            else if (timespan is null && !allowNull)
            {
                result = null;
                return false;
            }

            intervals[i] = timespan;
        }

        result = intervals;
        return true;
    }

    public static class PolicyNames
    {
        public const string None = "none";
        public const string Immediate = "immediate";
        public const string Infinite = "infinite";
        public const string Finite = "finite";
        public const string Sequential = "sequential";
    }
}
