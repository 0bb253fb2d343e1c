/*
 * Transfers a VAT entry, keyed by its category number, between DTO and Vat, keeping the version
 * number in both directions.
 */
using System;
using System.ComponentModel.DataAnnotations;

using CyroRex.Data;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    public class VatDto : VersionableObjectDto
    {
        [Key]
        public int Category { get; set; }

        public decimal Rate { get; set; }

        /// <summary>
        /// Category and Rate are cast back to their model types, then the DTO's version is copied
        /// onto the result.
        /// </summary>
        public Vat ToModel()
        {
            var result = new Vat((VatCategory)Category, (VatRate)Rate);

            result.SetVersionFrom(this);

            return result;
        }

        /// <summary>
        /// Here the version is read with GetVersion and set explicitly rather than through
        /// SetVersionFrom; the result is the same version on both sides.
        /// </summary>
        public static VatDto Create(Vat vat)
        {
            if (vat is null)
            {
                throw new ArgumentNullException(nameof(vat));
            }

            var version = vat.GetVersion();

            var result = new VatDto
            {
                Category = (int)vat.Category,
                Rate = (decimal)vat.Rate,
            };

            result.SetVersion(version);

            return result;
        }
    }
}
