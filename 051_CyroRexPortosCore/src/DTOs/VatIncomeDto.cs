/*
 * Transfers one VAT line of income, with its category, rate, total and VAT amount, converting the
 * category and rate by cast and the amounts through PriceDto.
 */
using System;

using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    public class VatIncomeDto
    {
        public int VatCategory { get; set; }
        public decimal VatRate { get; set; }
        public PriceDto TotalAmount { get; set; }
        public PriceDto VatAmount { get; set; }

        /// <summary>
        /// A missing TotalAmount or VatAmount becomes the price type's default value, so a partly
        /// filled DTO still yields a model.
        /// </summary>
        public VatIncome ToModel()
        {
            var totalAmount = TotalAmount?.ToPrice() ?? default;
            var priceAmount = VatAmount?.ToPrice() ?? default;

            return new VatIncome((VatCategory)VatCategory, (VatRate)VatRate, totalAmount, priceAmount);
        }

        /// <summary>
        /// Throws on a null model; both amounts are always converted, so the DTO never leaves them
        /// unset.
        /// </summary>
        public static VatIncomeDto Create(VatIncome model)
        {
            if (model is null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            var totalAmount = PriceDto.Create(model.TotalAmount);
            var vatAmount = PriceDto.Create(model.VatAmount);

            return new VatIncomeDto
            {
                VatCategory = (int)model.VatCategory,
                VatRate = (decimal)model.VatRate,
                TotalAmount = totalAmount,
                VatAmount = vatAmount,
            };
        }
    }
}
