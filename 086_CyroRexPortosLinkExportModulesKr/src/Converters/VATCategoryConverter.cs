/*
 * Translates VAT rates to the numeric VAT categories configured for Kros and back, using the three
 * bytes taken at construction. The mapping is not symmetric. WithoutVAT and Zero both give the
 * zero category, so converting WithoutVAT and back yields Zero. A byte that matches no configured
 * category throws.
 */
using System;
using CyroRex.KrosOmegaClient.Models;

namespace CyroRex.Portos.Link.ExportModules.KrosOmega.Converters
{
    public class VATCategoryConverter
    {
        private readonly byte higherVATRateCategory;
        private readonly byte lowerVATRateCategory;
        private readonly byte zeroVATRateCategory;

        /// <summary>
        /// The three bytes usually come from the module settings' Higher/Lower/ZeroVATRateCategory.
        /// </summary>
        public VATCategoryConverter(byte higherVATRateCategory, byte lowerVATRateCategory, byte zeroVATRateCategory)
        {
            this.higherVATRateCategory = higherVATRateCategory;
            this.lowerVATRateCategory = lowerVATRateCategory;
            this.zeroVATRateCategory = zeroVATRateCategory;
        }

        public byte Convert(VATRate vatRate)
        {
            switch (vatRate)
            {
                case VATRate.Higher:
                    return higherVATRateCategory;

                case VATRate.Lower:
                    return lowerVATRateCategory;

                // WithoutVAT, Zero and any unknown rate all share the zero category.
                case VATRate.WithoutVAT:
                case VATRate.Zero:
                default:
                    return zeroVATRateCategory;
            }
        }

        public VATRate Convert(byte vatCategory)
        {
            VATRate vatRate;

            // The zero category is checked first, then lower, then higher. If two categories are
            // configured with the same byte, for example lower and zero both 2, then byte 2
            // converts to Zero.
            if (vatCategory == zeroVATRateCategory)
            {
                vatRate = VATRate.Zero;
            }
            else if (vatCategory == lowerVATRateCategory)
            {
                vatRate = VATRate.Lower;
            }
            else if (vatCategory == higherVATRateCategory)
            {
                vatRate = VATRate.Higher;
            }
            else
            {
                // An unconfigured category stops the conversion instead of guessing a rate.
                throw new ArgumentOutOfRangeException($"VAT Category '{vatCategory}' cannot be converted.");
            }

            return vatRate;
        }
    }
}
