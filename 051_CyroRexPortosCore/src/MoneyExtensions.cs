/*
 * Adapts the Math.MoneyExtensions VAT and discount calculations to this project's VatRate and
 * DiscountRate types, and converts Money into Price or UnitPrice. Each wrapper only casts its rate
 * to decimal and hands the work to Math.MoneyExtensions, so rounding and the formulas live there.
 */
using System;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core;

public static class MoneyExtensions
{
    public static Math.Money ToTotalAmountFromVatBaseAmount(this Math.Money vatBaseAmount, VatRate vat)
    {
        return Math.MoneyExtensions.ToTotalAmountFromVatBaseAmount(vatBaseAmount, (decimal)vat);
    }

    public static Math.Money ToVatAmountFromVatBaseAmount(this Math.Money totalAmount, VatRate vat)
    {
        return Math.MoneyExtensions.ToVatAmountFromVatBaseAmount(totalAmount, (decimal)vat);
    }

    public static Math.Money ToVatAmountFromTotalAmount(this Math.Money totalAmount, VatRate vat)
    {
        return Math.MoneyExtensions.ToVatAmountFromTotalAmount(totalAmount, (decimal)vat);
    }

    public static Math.Money ToVatBaseAmountFromTotalAmount(this Math.Money totalAmount, VatRate vat)
    {
        return Math.MoneyExtensions.ToVatBaseAmountFromTotalAmount(totalAmount, (decimal)vat);
    }

    public static Math.Money IncludeDiscount(this Math.Money self, DiscountRate discount)
    {
        return Math.MoneyExtensions.IncludeDiscount(self, (decimal)discount);
    }

    /// <summary>
    /// The Price is built from the Money's amount and currency label alone; ToUnitPrice below does
    /// the same for UnitPrice.
    /// </summary>
    public static Price ToPrice(this Math.Money self)
    {
        return new Price(self.Amount, self.CurrencyLabel);
    }

    public static UnitPrice ToUnitPrice(this Math.Money self)
    {
        return new UnitPrice(self.Amount, self.CurrencyLabel);
    }
}
