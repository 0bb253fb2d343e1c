/*
 * Versioned DTO for a VAT category and rate, converting to and from the Vat model and carrying the
 * version across.
 */
using System;
using System.ComponentModel.DataAnnotations;

using CyroRex.Data;
using CyroRex.Data.Attributes;
using CyroRex.Math;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Extensions;

namespace CyroRex.mPOS.Core.DTOs
{
    public class VatDto : VersionableObjectDto
    {
        /// <summary>
        /// Category is marked as the key; Rate is the value stored with it.
        /// </summary>
        [Key]
        public byte Category { get; set; }
        public byte Rate { get; set; }

        public Vat ToModel()
        {
            var model = new Vat(Category, Rate);
            model.SetVersionFrom(this);
            return model;
        }

        public static VatDto Create(Vat vat)
        {
            if (vat == null) throw new ArgumentNullException(nameof(vat));

            // The version is read from the model and applied after the initializer, overwriting
            // the default of 1.
            var version = vat.GetVersion();

            var dto = new VatDto
            {
                Category = vat.Category,
                Rate = vat.Rate
            };
            dto.SetVersion(version);

            return dto;
        }
    }
}
