/*
 * Represents one VAT line of income as an immutable value: the category and rate it falls under,
 * the gross total and the VAT in it, with the net base derived from those two. Equality, hashing
 * and cloning all use the four constructor inputs, so two instances built from the same values
 * compare and hash alike.
 */
using CyroRex.Data;
using CyroRex.Portos.Core.Validators;

namespace CyroRex.Portos.Core.Models;

public sealed class VatIncome : DomainObject,
    IDeepCloneable<VatIncome>
{
    /// <summary>
    /// One validator instance is shared by every VatIncome and handed to the base class on
    /// construction.
    /// </summary>
    private static readonly VatIncomeValidator validator = new();

    public VatIncome(VatCategory vatCategory, VatRate vatRate, Price totalAmount, Price vatAmount)
        : base(validator)
    {
        VatCategory = vatCategory;
        VatRate = vatRate;
        TotalAmount = totalAmount;
        VatAmount = vatAmount;
        // Net base is total minus VAT; a total of 121 with VAT of 21 gives a base of 100.
        BaseAmount = totalAmount - vatAmount;
    }

    public VatCategory VatCategory { get; }

    public VatRate VatRate { get; }

    public Price TotalAmount { get; }

    public Price VatAmount { get; }

    public Price BaseAmount { get; }

    public VatIncome DeepClone() =>
        new(VatCategory, VatRate, TotalAmount, VatAmount);

    public override int GetHashCode() =>
        unchecked((((((((((int)0x811C9DC5) * 0x1000193) ^ VatCategory.GetHashCode())
            * 0x1000193) ^ VatRate.GetHashCode())
            * 0x1000193) ^ VatAmount.GetHashCode())
            * 0x1000193) ^ TotalAmount.GetHashCode());

    public override bool Equals(object obj) => Equals(obj as VatIncome);

    public bool Equals(VatIncome other) => Equals(this, other);

    public static bool Equals(VatIncome first, VatIncome second)
    {
        if (ReferenceEquals(first, second))
        {
            return true;
        }

        if (first is null || second is null)
        {
            return false;
        }

        // BaseAmount is left out because it follows from the total and VAT amounts.
        return first.VatCategory == second.VatCategory &&
            first.VatRate == second.VatRate &&
            first.VatAmount == second.VatAmount &&
            first.TotalAmount == second.TotalAmount;
    }

    public static bool operator ==(VatIncome first, VatIncome second) => Equals(first, second);

    public static bool operator !=(VatIncome first, VatIncome second) => !Equals(first, second);

    object IDeepCloneable.DeepClone() => DeepClone();
}
