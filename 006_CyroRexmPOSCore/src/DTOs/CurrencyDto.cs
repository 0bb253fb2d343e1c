/*
 * Converts between the Currency model and its keyed, versioned transport form. ToModel fills a new
 * Currency between BeginInit and EndInit and copies the version from the DTO before closing
 * initialization; Create copies each field back from the model and then takes the version from it.
 */
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Models;
using System;
using System.ComponentModel.DataAnnotations;

namespace CyroRex.mPOS.Core.DTOs
{
    public class CurrencyDto : VersionableObjectDto
    {
        [Key]
        public string Label { get; set; }
        public bool IsDomestic { get; set; }
        public string Sign { get; set; }
        public decimal ExchangeRate { get; set; }
        public string Description { get; set; }

        public Currency ToModel()
        {
            var model = new Currency();

            model.BeginInit();

            model.IsDomestic = IsDomestic;
            model.Label = Label;
            model.Sign = Sign;
            model.ExchangeRate = ExchangeRate;
            model.Description = Description;

            // The version is set before EndInit, so initialization closes with every value already
            // in place, the version included.
            model.SetVersionFrom(this);
            model.EndInit();

            return model;
        }

        public static CurrencyDto Create(Currency currency)
        {
            // A null model throws instead of producing an empty DTO.
            if (currency == null) throw new ArgumentNullException(nameof(currency));

            var result = new CurrencyDto
            {
                IsDomestic = currency.IsDomestic,
                Label = currency.Label,
                Sign = currency.Sign,
                ExchangeRate = currency.ExchangeRate,
                Description = currency.Description
            };

            result.SetVersionFrom(currency);

            return result;
        }
    }
}
