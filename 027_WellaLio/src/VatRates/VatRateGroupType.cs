using System.Collections;

namespace VatRates;

/// <summary>
/// The rates of one VAT category: a single slot, or two slots for the reduced rates. An empty
/// slot holds null.
/// </summary>
internal sealed class VatRateGroupType : IEnumerable<VatRateInfo>
{
    public static readonly VatRateGroupType Empty = new(new VatRateInfo?[] { null });

    public static readonly VatRateGroupType EmptyPair = new(null, null);

    private readonly VatRateInfo?[] _rates;

    public VatRateGroupType(VatRateInfo? rate) : this(new[] { rate }) { }

    public VatRateGroupType(VatRateInfo? first, VatRateInfo? second) : this(new[] { first, second }) { }

    private VatRateGroupType(VatRateInfo?[] rates)
    {
        _rates = rates;
    }

    /// <summary>
    /// True when no slot holds a rate.
    /// </summary>
    public bool IsEmpty => _rates.All(rate => rate is null);

    /// <summary>
    /// The rates that are set; with <paramref name="atLeastOne"/>, an empty group yields one null.
    /// </summary>
    public IEnumerable<VatRateInfo?> EnumerateVatRates(bool atLeastOne = false)
    {
        if (IsEmpty)
        {
            if (atLeastOne)
            {
                yield return null;
            }

            yield break;
        }

        foreach (VatRateInfo? rate in _rates)
        {
            if (rate is not null)
            {
                yield return rate;
            }
        }
    }

    public IEnumerator<VatRateInfo> GetEnumerator() => EnumerateVatRates().Select(rate => rate!.Value).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
