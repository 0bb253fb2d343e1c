/*
 * Extends Price with absolute value, VAT inclusion and exclusion through VatHelper, and summing of
 * Price and nullable Price sequences. The nullable overloads pass through SelectValue and then
 * reuse the non-nullable ones. A sum starts from the first element, so no currency has to be
 * picked for an empty input; only the SumOrCreateDefault variants turn an empty input into a zero
 * in a caller-supplied currency.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.Math;
using CyroRex.Portos.Core.Helpers;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core;

public static class PriceExtensions
{
    public static Price Abs(this Price self)
    {
        return new Price(System.Math.Abs(self.Amount), self.CurrencyLabel);
    }

    public static Price ToVatAmountFromVatBaseAmount(this Price vatBaseAmount, VatRate vatRate)
    {
        return VatHelper.GetVatFromVatBaseAmount(vatBaseAmount, vatRate);
    }

    public static Price ToVatAmountFromTotalAmount(this Price totalAmount, VatRate vatRate)
    {
        return VatHelper.GetVatFromTotalAmount(totalAmount, vatRate);
    }

    /// <summary>
    /// Adds the VAT computed on the base to that base; if VatHelper gives 21 for a base of 100, the
    /// result is 121.
    /// </summary>
    public static Price IncludeVat(this Price vatBaseAmount, VatRate vatRate)
    {
        var vatAmount = vatBaseAmount.ToVatAmountFromVatBaseAmount(vatRate);

        return vatBaseAmount + vatAmount;
    }

    /// <summary>
    /// Subtracts the VAT contained in the total, leaving the VAT base.
    /// </summary>
    public static Price ExcludeVat(this Price totalAmount, VatRate vatRate)
    {
        var vatAmount = totalAmount.ToVatAmountFromTotalAmount(vatRate);

        return totalAmount - vatAmount;
    }

    public static Price? Sum(this IEnumerable<Price> self)
    {
        if (self is null)
        {
            throw new ArgumentNullException(nameof(self));
        }

        // Stays null until the first element, so an empty sequence returns null; each later price
        // is combined with Price's + operator.
        Nullable<Price> result = default;

        foreach (Price price in self)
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

    public static Price SumOrCreateDefault(this IEnumerable<Price> self, string defaultCurrencyLabel)
    {
        var result = self.Sum();

        return result is null
            ? Price.CreateZero(defaultCurrencyLabel)
            : result.GetValueOrDefault();
    }
    /// <summary>
    /// Converts each price to Money and uses the Money Sum overload, which yields a nullable Money.
    /// </summary>
    public static Nullable<Math.Money> SumToMoney(this IEnumerable<Price> self)
    {
        return self.Select(price => price.ToMoney()).Sum();
    }

    public static Price? Sum(this IEnumerable<Price?> self)
    {
        return self.SelectValue().Sum();
    }

    public static Price SumOrCreateDefault(this IEnumerable<Price?> self, string defaultCurrencyLabel)
    {
        return self.SelectValue().SumOrCreateDefault(defaultCurrencyLabel);
    }

    public static Nullable<Math.Money> SumToMoney(this IEnumerable<Price?> self)
    {
        return self.SelectValue().SumToMoney();
    }
}
