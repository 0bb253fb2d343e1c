/*
 * Pairs a filter value with a separate HasValue flag, so a property can be filtered on a default
 * or null value while "not filtering" stays distinct.
 */
using System.Diagnostics.CodeAnalysis;

namespace WellaLio;

public class QueryPropertyFilter<T>
{
    private readonly T? value;
    private readonly bool hasValue;

    public QueryPropertyFilter()
    {
        value = default;
        hasValue = false;
    }

    public QueryPropertyFilter(T? value, bool hasValue)
    {
        this.value = value;
        this.hasValue = hasValue;
    }

    [MaybeNull]
    public T Value { get => value; }

    [MemberNotNullWhen(true, nameof(Value))]
    public bool HasValue { get => hasValue; }
}
