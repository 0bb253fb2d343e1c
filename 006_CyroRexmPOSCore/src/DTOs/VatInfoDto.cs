/*
 * Plain DTO holding a VAT category and rate, created from either a VatInfo or a Vat model and
 * converted back to VatInfo.
 */
using System;

using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs
{
    public class VatInfoDto
    {
        public byte Category { get; set; }
        public byte Rate { get; set; }

        public static VatInfoDto Create(VatInfo info)
        {
            return new VatInfoDto
            {
                Category = info.Category,
                Rate = info.Rate
            };
        }

        public VatInfo ToModel()
        {
            return new VatInfo(Category, Rate);
        }

        /// <summary>
        /// Only category and rate are copied; the Vat model's version is not carried over.
        /// </summary>
        public static VatInfoDto Create(Vat vat)
        {
            if (vat == null) throw new ArgumentNullException(nameof(vat));

            return new VatInfoDto
            {
                Category = vat.Category,
                Rate = vat.Rate
            };
        }
    }
}
