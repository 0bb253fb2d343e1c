/*
 * Holds up to two distinct VAT rates and reports a given rate's position in the pair. When both
 * rates are given, the constructor rejects equal rates and orders them so the higher one is First.
 * A lone rate passed as second stays in Second, with First left null.
 */
using Messages;
using WellaLio;
using WellaLio.Core.Data;

namespace VatRates;

internal sealed record VatRateRange
{
    public VatRateRange(VatRate? first) : this(first, default) { }

    public VatRateRange(VatRate? first, VatRate? second)
    {
        if (first.HasValue && second.HasValue)
        {
            if (first.Value == second.Value)
                throw new ArgumentException(Strings.VatRateCategorySummary_VatRates, "");

            // Swap so First holds the higher rate; e.g. (10, 20) becomes First 20, Second 10.
            if (second.HasValue && first.HasValue && second > first)
            {
                var s = first;

                first = second;
                second = s;
            }
        }

        First = first;
        Second = second;
    }

    public VatRate? First { get; }

    public VatRate? Second { get; }

    public bool Contains(VatRate vatRate) => IndexOf(vatRate) != -1;

    public int IndexOf(VatRate vatRate)
    {
        if (First.HasValue)
        {
            if (First.Value == vatRate)
                return 0;
        }

        if (Second.HasValue)
        {
            if (Second.Value == vatRate)
                return 1;
        }

        return -1;
    }

    public bool IsEmpty => !First.HasValue && !Second.HasValue;
}
