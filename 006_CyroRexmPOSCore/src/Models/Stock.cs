/*
 * Versionable stock model keyed by Name and validated by one shared StockValidator; its properties
 * write through the base SetValue.
 */
namespace CyroRex.mPOS.Core.Models
{
    using Data;
    using Extensions;
    using System.ComponentModel.DataAnnotations;
    using Validators;

    public sealed class Stock : VersionableModel<string>, IStock, IDeepCloneable<Stock>
    {
        static readonly StockValidator validator = new StockValidator();

        string name;
        string description;

        public Stock()
            : base(validator)
        { }

        [Key]
        public string Name
        {
            get { return name; }
            set { SetValue(ref name, value); }
        }

        public string Description
        {
            get { return description; }
            set { SetValue(ref description, value); }
        }

        /// <summary>
        /// Name serves as both the [Key] and the base-class identity.
        /// </summary>
        public override string GetId() => Name;

        /// <summary>
        /// Copies name and description into the clone's fields directly, bypassing the setters,
        /// then takes the source's version.
        /// </summary>
        public Stock DeepClone()
        {
            var clone = new Stock
            {
                name = this.name,
                description = this.description
            };

            clone.SetVersionFrom(this);
            return clone;
        }

        object IDeepCloneable.DeepClone() => DeepClone();
    }
}
