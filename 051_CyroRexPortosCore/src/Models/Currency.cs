/*
 * Models a versioned currency resource identified by its Label, whose exchange rate is rounded to
 * four decimal places whenever it is set. The constructor hands the base class the resource name
 * and one shared static validator. DeepClone copies every field plus the version, so the clone
 * carries the same version as its source.
 */
namespace CyroRex.Portos.Core.Models
{
    using CyroRex.Data;
    using CyroRex.Math;
    using CyroRex.Portos.Core.Validators;
    using System;
    using System.ComponentModel.DataAnnotations;

    public sealed class Currency : VersionableResource, IDeepCloneable<Currency>
    {
        #region Constructors

        /// <summary>
        /// The defaults are IsDomestic false, an empty Description and a rate of one, while Label
        /// and Sign stay null.
        /// </summary>
        public Currency()
            : base("currencies", validator)
        {
            IsDomestic = false;
            Description = String.Empty;
            exchangeRate = Decimal.One;
        }

        #endregion Constructors

        #region Properties

        public bool IsDomestic { get; set; }

        [Key]
        public string Label { get; set; }

        public string Sign { get; set; }

        private decimal exchangeRate;

        // Round the exchange rate when updating it.
        public decimal ExchangeRate
        {
            get => exchangeRate;
            set => exchangeRate = value.RoundTo(4, MidpointRounding.AwayFromZero);
        }

        public string Description { get; set; }

        #endregion Properties

        public override string GetId()
        {
            return Label;     
        }

        #region IDeepCloneable implementation

        object IDeepCloneable.DeepClone() => this.DeepClone();

        public Currency DeepClone()
        {
            var version = this.GetVersion();

            // The rate is copied through the field rather than the property, so the stored value
            // is not rounded a second time.
            var clone = new Currency()
            {
                IsDomestic = IsDomestic,
                Label = Label,
                Sign = Sign,
                exchangeRate = exchangeRate,
                Description = Description,
            };
            clone.SetVersion(version);

            return clone;
        }

        #endregion

        #region Private static, constant

        private static readonly CurrencyValidator validator = new CurrencyValidator();

        #endregion
    }
}
