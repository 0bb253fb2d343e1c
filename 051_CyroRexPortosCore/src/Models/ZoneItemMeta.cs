/*
 * Describes an item's position, size, shape, rotation and color, with value equality over all six
 * properties and a hash built from the same six, so equal instances hash alike.
 */
namespace CyroRex.Portos.Core.Models
{
    using CyroRex.Data;
    using CyroRex.Portos.Core.Validators;

    public sealed class ZoneItemMeta : DomainObject, IDeepCloneable<ZoneItemMeta>
    {
        private static readonly ZoneItemMetaValidator validator = new ZoneItemMetaValidator();

        public ZoneItemMeta()
            : base(validator)
        {
        }

        public Coordinates Position { get; set; }

        public decimal Width { get; set; }

        public decimal Height { get; set; }

        public ZoneItemShape Shape { get; set; }

        public int Rotation { get; set; }

        public string Color { get; set; }

        /// <summary>
        /// An argument that is not a ZoneItemMeta becomes null through the as cast and so compares
        /// unequal.
        /// </summary>
        public override bool Equals(object obj) => this.Equals(obj as ZoneItemMeta);

        public bool Equals(ZoneItemMeta other)
        {
            // The same instance short-circuits to true before any field is compared.
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Color uses string.Equals, which treats two nulls as equal and compares ordinally.
            return other != null
                && this.Position.Equals(other.Position)
                && this.Width.Equals(other.Width)
                && this.Height.Equals(other.Height)
                && this.Shape.Equals(other.Shape)
                && this.Rotation.Equals(other.Rotation)
                && string.Equals(this.Color, other.Color);
        }

        public override int GetHashCode() => System.HashCode.Combine(
            this.Position, this.Width, this.Height, this.Shape, this.Rotation, this.Color);

        /// <summary>
        /// Builds the clone through the constructor, so it gets the same shared validator.
        /// </summary>
        public ZoneItemMeta DeepClone() => new ZoneItemMeta()
        {
            Position = this.Position,
            Width = this.Width,
            Height = this.Height,
            Shape = this.Shape,
            Rotation = this.Rotation,
            Color = this.Color,
        };

        object IDeepCloneable.DeepClone() => this.DeepClone();
    }
}
