using CyroRex.Data;
using CyroRex.Portos.Core.Validators;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// Represents a stock taking.
    /// </summary>
    public sealed class StockTaking : VersionableResource,
                                     IDeepCloneable<StockTaking>
    {
        /// <summary>
        /// Shared by all stock takings and created once per type.
        /// </summary>
        private static readonly StockTakingValidator validator = new StockTakingValidator();


        /// <summary>
        /// Initializes empty instance of <see cref="StockTaking"/>.
        /// </summary>
        public StockTaking() : base("stockTakings", validator)
        {
            // Items starts empty rather than null, so the delta sums and DeepClone work on a new
            // instance.
            Items = new StockTakingItems();
        }


        /// <summary>
        /// Gets or sets the stock taking identifier.
        /// </summary>
        [Key]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the creation date of stock taking.
        /// </summary>
        public DateTime CreatedAt { get; set; }

        /// <summary>
        /// Gets or sets the date when stock taking was completed.
        /// </summary>
        /// <remarks>
        /// When null, stock taking is open. Otherwise is closed. After a stock taking is completed it can not be changed.
        /// </remarks>
        public DateTime? ClosedAt { get; set; }

        /// <summary>
        /// Gets or sets the user that created stock taking.
        /// </summary>
        public UserInfo CreatedBy { get; set; }

        /// <summary>
        /// Gets or sets the user that closed stock taking.
        /// </summary>
        public UserInfo ClosedBy { get; set; }

        /// <summary>
        /// Gets or sets the currency label as defined in company settings.
        /// </summary>
        public string CurrencyLabel { get; set; }

        /// <summary>
        /// Gets or sets stock taking items.
        /// </summary>
        public StockTakingItems Items { get; set; }

        /// <summary>
        /// Returns whether stock taking is closed.
        /// </summary>
        public bool IsClosed => (ClosedBy != null ^ ClosedAt.HasValue) ? throw new InvalidOperationException("Cannot determine whether stock transfer is closed.") : ClosedAt.HasValue;

        /// <summary>
        /// Returns whether stock taking is open.
        /// </summary>
        public bool IsOpen => !IsClosed;

        /// <summary>
        /// Represents the delta value of stock taking items including VAT in purchase price.
        /// </summary>
        public UnitPrice AmountDeltaInPurchasePrice => UnitPriceExtensions.SumOrCreateDefault(Items.Select(i => i.AmountDeltaInPurchasePrice), CurrencyLabel);

        /// <summary>
        /// Represents the total value of stock taking items including VAT in retail price.
        /// </summary>
        public UnitPrice AmountDeltaInRetailPrice => UnitPriceExtensions.SumOrCreateDefault(Items.Select(i => i.AmountDeltaInRetailPrice), CurrencyLabel);


        /// <summary>
        /// Returns a deep copy of this instance.
        /// <para/>
        /// Changes to the new object will not affect the original one.
        /// </summary>
        /// <returns>New instance of <see cref="StockTaking"/></returns>
        public StockTaking DeepClone() => new StockTaking
        {
            ClosedAt = this.ClosedAt,
            ClosedBy = this.ClosedBy?.DeepClone(),
            CreatedAt = this.CreatedAt,
            CreatedBy = this.CreatedBy?.DeepClone(),
            CurrencyLabel = this.CurrencyLabel,
            Id = this.Id,
            Items = this.Items.DeepClone(),
        }.SetVersionFrom(this);

        /// <summary>
        /// Returns a deep copy of current instance.
        /// <para/>
        /// Changes to the new object will not affect the original one.
        /// </summary>
        /// <returns>New instance of <see cref="StockTaking"/></returns>
        object IDeepCloneable.DeepClone() => DeepClone();


        /// <summary>
        /// Gets a unique object identifier.
        /// </summary>
        /// <returns>The stock taking identifier.</returns>
        public override string GetId() => Id;
    }
}
