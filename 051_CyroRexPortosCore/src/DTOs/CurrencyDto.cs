/*
 * Maps a currency between the Currency model and a versionable DTO keyed by Label. Five fields are
 * copied in each direction, and SetVersionFrom is then applied with the source object.
 */
using CyroRex.Portos.Core.Models;
using System;
using System.ComponentModel.DataAnnotations;

namespace CyroRex.Portos.Core.DTOs
{
    public class CurrencyDto : VersionableObjectDto
    {
        public Currency ToModel()
        {
            var model = new Currency
            {
                IsDomestic = IsDomestic,
                Label = Label,
                Sign = Sign,
                ExchangeRate = ExchangeRate,
                Description = Description
            };

            // This runs after the initializer, so every field is set before SetVersionFrom reads
            // this DTO.
            model.SetVersionFrom(this);

            return model;
        }

        public static CurrencyDto Create(Currency currency)
        {
            // Null is rejected before any field is read.
            if (currency is null)
            {
                throw new ArgumentNullException(nameof(currency));
            }

            var dto = new CurrencyDto
            {
                IsDomestic = currency.IsDomestic,
                Label = currency.Label,
                Sign = currency.Sign,
                ExchangeRate = currency.ExchangeRate,
                Description = currency.Description
            };

            dto.SetVersionFrom(currency);

            return dto;
        }

        /// <summary>
        /// [Key] marks Label as the identifying property, rather than a separate id.
        /// </summary>
        [Key]
        public string Label { get; set; }
        public bool IsDomestic { get; set; }
        public string Sign { get; set; }
        public decimal ExchangeRate { get; set; }
        public string Description { get; set; }
    }
}
