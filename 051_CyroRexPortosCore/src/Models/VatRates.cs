/*
 * Keeps exactly five VAT rates, one per category, in a read-only list and lets callers look a rate
 * up by category. Equality and the hash both depend on the order in which the rates were passed.
 */
using CyroRex.Collections.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Portos.Core.Models;

public sealed class VatRates : IEnumerable<VatRate>
{
    public const int Count = 5;

    public VatRates(params VatRate[] rates)
    {
        if (rates == null)
        {
            throw new ArgumentNullException(nameof(rates));
        }

        var actualCount = rates.Count();
        // Any other count is refused, so GetRate can rely on all five positions existing.
        if (actualCount != Count)
        {
            throw new ArgumentException($"To create {nameof(VatRates)} collection, {Count} elements are expected, but got {actualCount}.", nameof(rates));
        }

        this.rates = rates.ToReadOnlyCollection();
    }

    /// <summary>
    /// Category values start at one: category 3 reads position 2.
    /// </summary>
    public VatRate GetRate(VatCategory vatCategory) => rates[(int)vatCategory - 1];

    public VatRate[] ToArray() => rates.ToArray();

    public override bool Equals(object obj) => Equals(obj as VatRates);

    public bool Equals(VatRates other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        return other is not null && rates.SequenceEqual(other.rates);
    }

    public override int GetHashCode()
    {
        var hashCode = unchecked((int)0x811C9DC5); // 2166136261 [0x811C9DC5] Offset basis for 32 bit FNV-1

        foreach (var rate in rates)
        {
            // Each rate is folded in sequence, so the same rates in another order usually hash
            // differently, in line with the ordered equality above.
            hashCode = unchecked(hashCode * 0x1000193 ^ rate.GetHashCode());
        }

        return hashCode;
    }

    public IEnumerator<VatRate> GetEnumerator() => rates.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    private readonly IReadOnlyList<VatRate> rates;
}
