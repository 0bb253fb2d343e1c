/*
 * Pairs a VAT rate with an optional category and an optional validity window, and resolves rates
 * against a fixed table of rate sets tied to time periods. The lookups first narrow Rules to the
 * sets valid at a timestamp or overlapping a date range. They then ask each remaining set for its
 * entry for the rate, and either return a match or throw. The Has, TryFind and Get lookups answer
 * the none rate with NoneRate without consulting the table. FromRates gathers the sets that cover
 * a list of rates.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using WellaLio;
using Utilities;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;

namespace VatRates;

internal readonly struct VatRateInfo : IEquatable<VatRateInfo>
{
    public VatRateInfo(VatRateCategory? category, VatRate amount, DateTimeOffset? validFrom = null, DateTimeOffset? validTo = null)
    {
        // A category is required exactly when the amount is not the none rate, so supplying both
        // or neither throws; ZeroRate passes Zero with a real amount, and NoneRate passes null
        // with VatRate.None.
        if (category is not null == amount.IsNone)
        { throw new ArgumentOutOfRangeException(Languages.ConflictingRules); }

        // This is reached only with a non-none amount because of the check above, so ToDecimal is
        // expected to have a value, and the category must accept it.
        if (category is not null and { } _category && !_category.IsWithinRange(amount.ToDecimal()!.Value))
        { throw new ArgumentOutOfRangeException(Languages.ConflictingRules); }

        // Equal bounds pass, and an open end on either side skips this check.
        if (validFrom is not null && validTo is not null && validTo < validFrom)
        { throw new ArgumentOutOfRangeException(Languages.EndOfSpecifiedPeriodBeforeStart); }

        Amount = amount;
        Category = category;
        ValidFrom = validFrom;
        ValidTo = validTo;
    }

    public VatRateCategory? Category { get; }
    public VatRate Amount { get; }

    public DateTimeOffset? ValidFrom { get; }
    public DateTimeOffset? ValidTo { get; }

    /// <summary>
    /// Both bounds are inclusive, and a missing bound leaves that side open.
    /// </summary>
    public bool IsValidAt(DateTimeOffset timestamp)
        => (ValidFrom is not { } from || from <= timestamp)
        && (ValidTo is not { } to || timestamp <= to);


    public static VatRateCollection FromRates(IEnumerable<VatRate> rates)
    {
        // A reference-identity comparer means each set instance is added once, whatever equality
        // VatRateSet defines.
        var sets = new HashSet<VatRateSet>(IdentityComparer<VatRateSet>.Instance);

        // Distinct rates are visited from highest to lowest, and a rate already covered by a
        // chosen set adds nothing; an uncovered rate that no rule contains throws.
        foreach (var rate in rates.Distinct().OrderByDescending(v => v))
        {
            if (!sets.Any(s => s.HasRate(rate)))
            {
                if (Rules.FirstOrDefault(s => s.HasRate(rate)) is not { } match)
                {
                    throw new InvalidOperationException($"Cannot find grid value for '{rate}' rate.");
                }

                _ = sets.Add(match);
            }
        }

        return new(sets);
    }


    public override int GetHashCode()
        => HashCode.Combine(Category, Amount, ValidFrom, ValidTo);
    public override bool Equals(object? obj)
        => obj is VatRateInfo other && Equals(other);
    public bool Equals(VatRateInfo other)
        => AreEqual(this, other);
    public static bool AreEqual(VatRateInfo x, VatRateInfo y)
        => x.Category == y.Category
        && x.Amount == y.Amount
        && x.ValidFrom == y.ValidFrom
        && x.ValidTo == y.ValidTo;
    public static bool operator ==(VatRateInfo x, VatRateInfo y)
        => AreEqual(x, y);
    public static bool operator !=(VatRateInfo x, VatRateInfo y)
        => !AreEqual(x, y);

    /// <summary>
    /// The first set's closing timestamp is the second set's opening timestamp minus one tick, so
    /// the two periods meet end to end.
    /// </summary>
    private static readonly IReadOnlyCollection<VatRateSet> Rules = ImmutableHashSet.Create
    (
        new VatRateSet((VatRate)20m, new VatRateRange((VatRate)10m), null, null, null, new DateTimeOffset(2025, 1, 1, 0, 0, 0, 0, TimeSpan.FromHours(1)).AddTicks(-1)),
        new VatRateSet((VatRate)23m, new VatRateRange((VatRate)19m, (VatRate)5m), null, null, new DateTimeOffset(2025, 1, 1, 0, 0, 0, 0, TimeSpan.FromHours(1)), null)
    );

    public static readonly VatRateInfo ZeroRate = new(VatRateCategory.Zero, VatRate.Zero);
    public static readonly VatRateInfo NoneRate = new(null, VatRate.None);



    public static bool HasRateAt(VatRate rate, DateTimeOffset timestamp)
        => rate.IsNone || TryFindAt(rate, timestamp, out _);

    public static bool TryFindInRange(VatRate vatRate, DateTimeOffsetRange dateInterval, [MaybeNullWhen(false)] out VatRateInfo vatRateInfo)
    {
        if (vatRate.IsNone)
        {
            vatRateInfo = NoneRate;
            return true;
        }

        // Matching sets are sorted by VatRateSet's own ordering, and the entry from the last one
        // wins. If none match, the out value is the default struct and the method returns false.
        var infos = Rules.Where(set => set.GetValidityRange().HasIntersectionWith(dateInterval))
            .OrderBy(set => set).Select(set => set.GetEntry(vatRate))
            .Where(info => info is not null).Select(info => info!.Value).ToImmutableArray();

        vatRateInfo = infos.LastOrDefault();
        return infos.Length > 0;
    }

    /// <summary>
    /// Absence becomes InvalidOperationException here, while an ambiguous match still surfaces as
    /// AmbiguousMatchException from TryFindAt.
    /// </summary>
    public static VatRateInfo GetAt(VatRate rate, DateTimeOffset timestamp)
    {
        if (!TryFindAt(rate, timestamp, out var vatRateInfo))
            throw new InvalidOperationException($"{nameof(VatRateInfo)} for '{rate}' rate was not found for the '{timestamp:yyyy-MM-dd}' timestamp.");

        return vatRateInfo;
    }



    public static bool HasRateInRange(VatRate vatRate, DateTimeOffsetRange dateInterval)
        => vatRate.IsNone || TryFindInRange(vatRate, dateInterval, out _);

    public static bool TryFindAt(VatRate vatRate, DateTimeOffset timestamp, [MaybeNullWhen(false)] out VatRateInfo rate)
    {
        if (vatRate.IsNone)
        {
            rate = NoneRate;
            return true;
        }

        // Unlike the range lookup, two entries valid at the same instant are treated as an error
        // rather than settled by order.
        var validInfos = Rules.Where(set => set.IsValidAt(timestamp))
            .Select(set => set.GetEntry(vatRate)).Where(info => info is not null).Select(info => info!.Value).ToImmutableList();

        switch (validInfos.Count)
        {
            case 0:
                rate = default;
                return false;

            case 1:
                rate = validInfos[0];
                return true;

            default:
                throw new AmbiguousMatchException($"Ambiguous match for '{vatRate}' vatGrid and '{timestamp:yyyy-MM-dd}' timestamp.");
        }
    }

    public static VatRateInfo GetInRange(VatRate rate, DateTimeOffsetRange range)
    {
        if (!TryFindInRange(rate, range, out var vatRateInfo))
            throw new InvalidOperationException($"{nameof(VatRateInfo)} for '{rate}' rate was not found for the '{range}' timestamp.");

        return vatRateInfo;
    }

    public static int GetReducedIndex(VatRate rate, DateTimeOffset timestamp)
    {
        // SingleOrDefault throws if several sets are valid at the timestamp. Here the rate itself
        // is not checked against the set, only its position in Reduced.
        if (Rules.SingleOrDefault(s => s.IsValidAt(timestamp)) is not { } set)
            throw new InvalidOperationException($"No VAT rate set is valid at '{timestamp:yyyy-MM-dd}'.");

        var index = set.Reduced.IndexOf(rate);
        // The rate may exist in the set as its standard rate and still fail here, since only the
        // Reduced list is searched.
        if (index == -1)
            throw new InvalidOperationException($"Rate '{rate}' is not a reduced VAT rate.");

        return index;
    }

    public static int GetReducedIndexInRange(VatRate rate, DateTimeOffsetRange range)
    {
        // Filtering by HasRate ignores overlapping sets that lack the rate. A range spanning both
        // periods with a rate present in both still makes SingleOrDefault throw.
        if (Rules.SingleOrDefault(s => s.GetValidityRange().HasIntersectionWith(range) && s.HasRate(rate)) is not { } set)
            throw new InvalidOperationException($"No VAT rate set is valid in '{range}'.");

        var index = set.Reduced.IndexOf(rate);
        if (index == -1)
            throw new InvalidOperationException($"Rate '{rate}' is not a reduced VAT rate.");

        return index;
    }
}
