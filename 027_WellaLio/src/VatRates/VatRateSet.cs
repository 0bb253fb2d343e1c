/*
 * Holds one country's VAT rates for a period: a standard rate, a reduced pair, super-reduced, zero
 * and parking rates, plus an optional validity window. Callers can ask for the rates of one
 * category through GetRates, or find which category a given rate belongs to through TryGetEntry.
 * Enumerating the set, with foreach or GetEntries, walks the categories in VatRateCategory.GetAll
 * order and yields each rate that is present, tagged with its category and validity. CompareTo
 * orders sets by when they stop being valid, then by when they start.
 */
using CommunityToolkit.Diagnostics;
using WellaLio;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;

namespace VatRates;

internal sealed record VatRateSet : IComparable<VatRateSet>, IEnumerable<VatRateInfo>
{
    public VatRateSet(
        VatRate? standard,
        VatRateRange reduced,
        VatRate? superReduced,
        VatRate? parking,
        DateTimeOffset? validFrom = null,
        DateTimeOffset? validTo = null)
    {
        Standard = standard;
        Reduced = reduced;
        SuperReduced = superReduced;
        // Zero is set to VatRate.Zero whatever the arguments are, so every set built here has a
        // zero rate; only an init assignment can replace it or clear it.
        Zero = VatRate.Zero;
        Parking = parking;
        ValidFrom = validFrom;
        ValidTo = validTo;
    }

    public VatRate? Standard { get; init; }

    public VatRateRange Reduced { get; init; }

    public VatRate? SuperReduced { get; init; }

    public VatRate? Zero { get; init; }

    public VatRate? Parking { get; init; }

    /// <summary>Timestamp, from which on the given VAT rates can be used.</summary>
    public DateTimeOffset? ValidFrom { get; }

    /// <summary>Timestamp, until which the given VAT rates can be used.</summary>
    public DateTimeOffset? ValidTo { get; }

    public DateTimeOffsetRange GetValidityRange()
    {
        return new DateTimeOffsetRange(ValidFrom, ValidTo);
    }

    /// <summary>
    /// Sorts by ValidTo first and falls back to ValidFrom only when the end bounds are equal. For
    /// example, a set with no ValidTo sorts after every set that has one.
    /// </summary>
    public int CompareTo(VatRateSet? other)
    {
        // Guard throws on a null other, so nulls are never given a place in the ordering.
        Guard.IsNotNull(other);

        {
            int cmp = CompareValidTo(ValidTo, other.ValidTo);

            if (cmp != 0)
            {
                return cmp;
            }
        }

        return CompareValidFrom(ValidFrom, other.ValidFrom);
    }

    /// <summary>
    /// A missing start is treated as the earliest possible start, so a null x sorts before any
    /// value.
    /// </summary>
    private static int CompareValidFrom(DateTimeOffset? x, DateTimeOffset? y)
    {
        if (!x.HasValue && !y.HasValue)
        {
            return 0;
        }

        if (!x.HasValue)
        {
            return -1;
        }

        if (!y.HasValue)
        {
            return 1;
        }

        return x.Value.CompareTo(y.Value);
    }

    /// <summary>
    /// A missing end means open-ended, so a null x sorts after any value. This is the reverse of
    /// CompareValidFrom.
    /// </summary>
    private static int CompareValidTo(DateTimeOffset? x, DateTimeOffset? y)
    {
        if (!x.HasValue && !y.HasValue)
        {
            return 0;
        }

        if (!x.HasValue)
        {
            return 1;
        }

        if (!y.HasValue)
        {
            return -1;
        }

        return x.Value.CompareTo(y.Value);
    }

    /// <summary>
    /// Both bounds are inclusive, and a null bound leaves that side unlimited. A timestamp equal to
    /// ValidTo still counts as valid.
    /// </summary>
    public bool IsValidAt(DateTimeOffset timestamp)
    {
        if (ValidFrom is null || timestamp >= ValidFrom)
        {
            if (ValidTo is null || timestamp <= ValidTo)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Checks all five slots, and the reduced range may match either of its two values.
    /// </summary>
    public bool HasRate(VatRate rate)
    {
        if ((Standard == rate) ||
            (Reduced is not null && Reduced.Contains(rate)) ||
            (SuperReduced == rate) ||
            (Zero == rate) ||
            (Parking == rate))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Each category maps to one slot, and Intermediate reads the Parking rate. An empty reduced
    /// range returns EmptyPair rather than Empty. Any other category throws NotSupportedException.
    /// </summary>
    public VatRateGroupType GetRates(VatRateCategory type)
    {
        if (type == VatRateCategory.Standard)
        {
            if (Standard is null)
            {
                return VatRateGroupType.Empty;
            }

            return new VatRateGroupType(new VatRateInfo(type, Standard.Value, ValidFrom, ValidTo));
        }

        if (type == VatRateCategory.Reduced)
        {
            if (Reduced.IsEmpty)
            {
                return VatRateGroupType.EmptyPair;
            }

            // Either half of the reduced pair may be missing. The group then holds a null in that
            // position.
            VatRateInfo? first = Reduced.First.HasValue ? new VatRateInfo(type, Reduced.First.Value, ValidFrom, ValidTo) : null;
            VatRateInfo? second = Reduced.Second.HasValue ? new VatRateInfo(type, Reduced.Second.Value, ValidFrom, ValidTo) : null;

            return new VatRateGroupType(first, second);
        }

        if (type == VatRateCategory.SuperReduced)
        {
            if (SuperReduced is null)
            {
                return VatRateGroupType.Empty;
            }

            return new VatRateGroupType(new VatRateInfo(type, SuperReduced.Value, ValidFrom, ValidTo));
        }

        if (type == VatRateCategory.Zero)
        {
            if (Zero is null)
            {
                return VatRateGroupType.Empty;
            }

            return new VatRateGroupType(new VatRateInfo(type, Zero.Value, ValidFrom, ValidTo));
        }

        if (type == VatRateCategory.Intermediate)
        {
            if (Parking is null)
            {
                return VatRateGroupType.Empty;
            }

            return new VatRateGroupType(new VatRateInfo(type, Parking.Value, ValidFrom, ValidTo));
        }

        throw new NotSupportedException();
    }

    public bool TryGetRates(VatRateCategory type, out VatRateGroupType group)
    {
        group = GetRates(type);
        // Success means only that the group is not empty. The group is assigned either way.
        return !group.IsEmpty;
    }

    /// <summary>
    /// The slots are checked in a fixed order and the first match wins. A value held as both the
    /// standard and a reduced rate is therefore reported as Standard.
    /// </summary>
    public bool TryGetEntry(VatRate rate, out VatRateInfo typedRate)
    {
        if (Standard is not null && Standard == rate)
        {
            typedRate = new VatRateInfo(VatRateCategory.Standard, Standard.Value, ValidFrom, ValidTo);
        }
        else if (Reduced is not null && Reduced.Contains(rate))
        {
            // For a reduced match, the rate passed in is stored, since it is known to equal one of
            // the pair.
            typedRate = new VatRateInfo(VatRateCategory.Reduced, rate, ValidFrom, ValidTo);
        }
        else if (SuperReduced is not null && SuperReduced == rate)
        {
            typedRate = new VatRateInfo(VatRateCategory.SuperReduced, SuperReduced.Value, ValidFrom, ValidTo);
        }
        else if (Zero is not null && Zero == rate)
        {
            typedRate = new VatRateInfo(VatRateCategory.Zero, Zero.Value, ValidFrom, ValidTo);
        }
        else if (Parking is not null && Parking == rate)
        {
            typedRate = new VatRateInfo(VatRateCategory.Intermediate, Parking.Value, ValidFrom, ValidTo);
        }
        else
        {
            typedRate = default;
            return false;
        }

        return true;
    }

    public VatRateInfo? GetEntry(VatRate rate)
    {
        if (TryGetEntry(rate, out VatRateInfo typedRate))
        {
            return typedRate;
        }

        return null;
    }

    public IEnumerable<VatRateInfo> GetEntries()
    {
        foreach (VatRateCategory type in VatRateCategory.GetAll())
        {
            if (TryGetRates(type, out VatRateGroupType group))
            {
                foreach (VatRateInfo rate in group)
                {
                    yield return rate;
                }
            }
        }
    }

    /// <summary>
    /// When atLeastEmpty is true, categories without rates are still visited and EnumerateVatRates
    /// is called with atLeastOne. That is why the value type is nullable, so a category can appear
    /// paired with a null entry.
    /// </summary>
    public IEnumerable<KeyValuePair<VatRateCategory, VatRateInfo?>> GetRateEntries(bool atLeastEmpty = false)
    {
        foreach (VatRateCategory type in VatRateCategory.GetAll())
        {
            if (TryGetRates(type, out VatRateGroupType group) || atLeastEmpty)
            {
                foreach (VatRateInfo? rateType in group.EnumerateVatRates(atLeastOne: atLeastEmpty))
                {
                    yield return new KeyValuePair<VatRateCategory, VatRateInfo?>(type, rateType);
                }
            }
        }
    }

    /// <summary>
    /// Enumerating the record goes through GetEntries, so it yields the same entries in the same
    /// order.
    /// </summary>
    public IEnumerator<VatRateInfo> GetEnumerator()
    {
        return GetEntries().GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
