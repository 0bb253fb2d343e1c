/*
 * Holds a VAT category and rate without a version, built either from VatInfo or from a full Vat.
 */
using System;

namespace CyroRex.Portos.Core.DTOs
{
    public class VatInfoDto
    {
        public int Category { get; set; }

        public decimal Rate { get; set; }

        public static VatInfoDto Create(Models.VatInfo info) => new()
        {
            Category = (int)info.Category,
            Rate = (decimal)info.Rate
        };

        public Models.VatInfo ToModel() => new((Models.VatCategory)Category, (Models.VatRate)Rate);

        /// <summary>
        /// Takes only category and rate from the Vat; its version is dropped.
        /// </summary>
        public static VatInfoDto Create(Models.Vat vat)
        {
            if (vat is null)
            {
                throw new ArgumentNullException(nameof(vat));
            }

            return new VatInfoDto
            {
                Category = (int)vat.Category,
                Rate = (decimal)vat.Rate,
            };
        }

    }
}
