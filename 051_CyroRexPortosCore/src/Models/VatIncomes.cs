/*
 * Holds a list of VAT incomes and adds totals and order-insensitive value equality on top of it.
 * The sums convert each amount to Money, add them and convert the result back to a nullable Price.
 * Equality, the operators and the hash all go through one shared comparer that ignores order, and
 * cloning copies every item.
 */
using CyroRex.Collections.Comparers;
using CyroRex.Collections.Extensions;
using CyroRex.Data;
using CyroRex.Math;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Portos.Core.Models;

public sealed class VatIncomes :
    List<VatIncome>,
    IDeepCloneable<VatIncomes>
{
    private static readonly CollectionComparer<VatIncome> vatIncomesComparer = new(CollectionOrderComparision.Irrespective);

    public VatIncomes()
    {
    }

    public VatIncomes(IList<VatIncome> list) :
        base(list)
    {
    }

    public Price? GetTotalAmount() => (Price?)this.Sum(i => (Money)i.TotalAmount);

    public Price? GetBaseAmount() => (Price?)this.Sum(i => (Money)i.BaseAmount);

    public Price? GetVatAmount() => (Price?)this.Sum(i => (Money)i.VatAmount);

    public override bool Equals(object obj)
    {
        return Equals(obj as VatIncomes);
    }

    /// <summary>
    /// Only another VatIncomes can compare equal: any other sequence casts to null here and yields
    /// false.
    /// </summary>
    public bool Equals(IEnumerable<VatIncome> other)
    {
        return Equals(this, other as VatIncomes);
    }

    public static bool Equals(VatIncomes first, VatIncomes second)
    {
        if (ReferenceEquals(first, second))
        {
            return true;
        }

        if (first is null || second is null)
        {
            return false;
        }

        // Items are matched regardless of position, so a list holding A then B equals one holding
        // B then A.
        return vatIncomesComparer.Equals(first, second);
    }

    public static bool operator ==(VatIncomes first, VatIncomes second)
    {
        return Equals(first, second);
    }

    public static bool operator !=(VatIncomes first, VatIncomes second)
    {
        return !Equals(first, second);
    }

    /// <summary>
    /// Hashes through the comparer Equals uses, so the same items in another order hash alike.
    /// </summary>
    public override int GetHashCode()
    {
        return vatIncomesComparer.GetHashCode(this);
    }

    /// <summary>
    /// Null entries stay null; every other item is rebuilt through its own DeepClone.
    /// </summary>
    public VatIncomes DeepClone() => new(
        this.Select(i => i?.DeepClone())
        .ToList());

    object IDeepCloneable.DeepClone() => DeepClone();
}
