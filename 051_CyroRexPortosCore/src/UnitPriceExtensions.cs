/*
 * Mirrors the Price extensions for UnitPrice: VAT inclusion and exclusion through VatHelper,
 * discounts through DecimalHelper, and summing of plain and nullable sequences. ToTotalPrice turns
 * a unit price and a quantity into a line Price.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.Math;
using CyroRex.Math.Helpers;
using CyroRex.Portos.Core.Helpers;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core;

public static class UnitPriceExtensions
{
    /// <summary>
    /// Multiplies the unit amount by the quantity amount; 2.50 times 4 gives a Price of 10.00, and
    /// the currency label carries over unchanged.
    /// </summary>
    public static Price ToTotalPrice(this UnitPrice self, Quantity quantity)
    {
        return new Price(self.Amount * quantity.Amount, self.CurrencyLabel);
    }

    public static UnitPrice ToVatAmountFromVatBaseAmount(this UnitPrice vatBaseAmount, VatRate vatRate)
    {
        return VatHelper.GetVatFromVatBaseAmount(vatBaseAmount, vatRate);
    }

    public static UnitPrice ToVatAmountFromTotalAmount(this UnitPrice totalAmount, VatRate vatRate)
    {
        return VatHelper.GetVatFromTotalAmount(totalAmount, vatRate);
    }

    /// <summary>
    /// The decimal rate goes to DecimalHelper.GetAmountOfPercentageDecrease, whose result becomes
    /// the new unit amount in the same currency.
    /// </summary>
    public static UnitPrice IncludeDiscount(this UnitPrice self, decimal discountRate)
    {
        var discountAmount = CyroRex.Math.Helpers.DecimalHelper.GetAmountOfPercentageDecrease(self.Amount, discountRate);

        return new UnitPrice(discountAmount, self.CurrencyLabel);
    }

    /// <summary>
    /// Casts the DiscountRate to decimal and defers to the overload above.
    /// </summary>
    public static UnitPrice IncludeDiscount(this UnitPrice self, DiscountRate discountRate)
    {
        return self.IncludeDiscount((decimal)discountRate);
    }

    /// <summary>
    /// Adds the VAT computed on the unit base amount to that base.
    /// </summary>
    public static UnitPrice IncludeVat(this UnitPrice vatBaseAmount, VatRate vatRate)
    {
        var vatAmount = vatBaseAmount.ToVatAmountFromVatBaseAmount(vatRate);

        return vatBaseAmount + vatAmount;
    }

    /// <summary>
    /// Removes the VAT contained in the unit amount, leaving its base.
    /// </summary>
    public static UnitPrice ExcludeVat(this UnitPrice totalAmount, VatRate vatRate)
    {
        var vatAmount = totalAmount.ToVatAmountFromTotalAmount(vatRate);

        return totalAmount - vatAmount;
    }

    public static UnitPrice? Sum(this IEnumerable<UnitPrice> self)
    {
        if (self is null)
        {
            throw new ArgumentNullException(nameof(self));
        }

        // Null until the first element arrives, so an empty sequence sums to null; each later
        // price is added with UnitPrice's + operator.
        Nullable<UnitPrice> result = default;

        foreach (UnitPrice price in self)
        {
            if (result is null)
            {
                result = price;
            }
            else
            {
                result += price;
            }
        }

        return result;
    }

    public static UnitPrice SumOrCreateDefault(this IEnumerable<UnitPrice> self, string defaultCurrencyLabel)
    {
        var result = self.Sum();

        // Falls back to UnitPrice.CreateZero in the supplied currency only when the sequence was
        // empty.
        return result is null
            ? UnitPrice.CreateZero(defaultCurrencyLabel)
            : result.GetValueOrDefault();
    }

    /// <summary>
    /// Converts each unit price to Money and sums with the Money Sum overload, which returns a
    /// nullable Money.
    /// </summary>
    public static Nullable<Math.Money> SumToMoney(this IEnumerable<UnitPrice> self)
    {
        return self.Select(price => price.ToMoney()).Sum();
    }

    /// <summary>
    /// The nullable overloads pass through SelectValue first, then reuse the non-nullable versions
    /// above.
    /// </summary>
    public static UnitPrice? Sum(this IEnumerable<UnitPrice?> self)
    {
        return self.SelectValue().Sum();
    }

    public static UnitPrice SumOrCreateDefault(this IEnumerable<UnitPrice?> self, string defaultCurrencyLabel)
    {
        return self.SelectValue().SumOrCreateDefault(defaultCurrencyLabel);
    }

    public static Nullable<Math.Money> SumToMoney(this IEnumerable<UnitPrice?> self)
    {
        return self.SelectValue().SumToMoney();
    }
}
