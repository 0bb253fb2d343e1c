/*
 * A small immutable pair of VAT category and rate, compared and hashed by value, that can be built
 * from any IVatInfo source.
 */
using System;

namespace CyroRex.Portos.Core.Models;

public readonly struct VatInfo : IVatInfo, IEquatable<VatInfo>
{
    public VatInfo(VatCategory category, VatRate rate)
    {
        Category = category;
        Rate = rate;
    }

    public VatCategory Category { get; }

    public VatRate Rate { get; }

    /// <summary>
    /// A Vat is read through its IVatInfo members, so the null check in the other overload also
    /// covers this one.
    /// </summary>
    public static VatInfo Create(Vat vat) => Create((IVatInfo)vat);

    public static VatInfo Create(IVatInfo vatInfo)
    {
        if (vatInfo is null)
        {
            throw new ArgumentNullException(nameof(vatInfo));
        }
            
        return new VatInfo(vatInfo.Category, vatInfo.Rate);
    }

    /// <summary>
    /// Folds both field hashes FNV-style, matching the two fields Equals compares.
    /// </summary>
    public override int GetHashCode() => unchecked((((((int)0x811C9DC5) * 0x1000193) ^ Category.GetHashCode()) * 0x1000193) ^ Rate.GetHashCode());

    /// <summary>
    /// A boxed VatInfo compares by value; null or any other type gives false.
    /// </summary>
    public override bool Equals(object obj) => obj is VatInfo && Equals((VatInfo)obj);

    public bool Equals(VatInfo other) => Equals(this, other);

    public static bool Equals(VatInfo first, VatInfo second) =>
        first.Category == second.Category &&
        first.Rate == second.Rate;

    public static bool operator ==(VatInfo first, VatInfo second) => Equals(first, second);

    public static bool operator !=(VatInfo first, VatInfo second) => !Equals(first, second);

    public override string ToString() => $"Category: {Category}, Rate: {Rate}";
}
