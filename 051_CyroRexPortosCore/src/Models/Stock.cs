using CyroRex.Data;
using CyroRex.Portos.Core.Validators;
using System.ComponentModel.DataAnnotations;

namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// Represents a Portos stock.
    /// </summary>
    public sealed class Stock : VersionableResource,
                                IStock,
                                IDeepCloneable<Stock>
    {
        /// <summary>
        /// Shared by all stocks and created once per type.
        /// </summary>
        private static readonly StockValidator validator = new StockValidator();


        /// <summary>
        /// Initializes empty instance of <see cref="Stock"/>.
        /// </summary>
        public Stock() : base(ResourceNames.Stocks, validator)
        {
        }


        /// <summary>
        /// Gets or sets the name of this stock.
        /// </summary>
        [Key]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the description of this stock.
        /// </summary>
        public string Description { get; set; }


        /// <summary>
        /// Gets object identifier.
        /// </summary>
        /// <returns>Returns <see cref="Name"/>.</returns>
        public override string GetId() => Name;
        

        /// <summary>
        /// Returns a deep copy of this instance.
        /// <para/>
        /// Changes to the new object will not affect the original one.
        /// </summary>
        /// <returns>New instance of <see cref="Stock"/></returns>
        public Stock DeepClone()
        {
            // Name and Description are strings, so copying the references gives an independent
            // clone.
            var result = new Stock()
            {
                Name = Name,
                Description = Description
            };

            // Version data is copied separately because the object initializer only sets the
            // public properties.
            result.SetVersionFrom(this);
            return result;
        }
        
        /// <summary>
        /// Returns a deep copy of this instance.
        /// <para/>
        /// Changes to the new object will not affect the original one.
        /// </summary>
        /// <returns>New instance of <see cref="Stock"/></returns>
        object IDeepCloneable.DeepClone() => DeepClone();
    }
}
