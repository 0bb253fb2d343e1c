/*
 * Represents one item in a zone with a name, a table flag and optional layout metadata, plus value
 * equality and a deep clone.
 */
namespace CyroRex.Portos.Core.Models
{
    using CyroRex.Data;
    using CyroRex.Portos.Core.Validators;

    public sealed class ZoneItem : Model, IDeepCloneable<ZoneItem>
    {
        private static readonly ZoneItemValidator validator = new ZoneItemValidator();

        public ZoneItem()
            : base(validator)
        {
        }

        public string Name { get; set; }

        public bool IsTable { get; set; }

        public ZoneItemMeta Meta { get; set; }

        public override bool Equals(object obj) =>
            obj is ZoneItem item && this.Equals(item);

        /// <summary>
        /// Equality compares Name and Meta only, so two items that differ just in IsTable compare
        /// equal; Meta goes through object.Equals, which handles a null on either side.
        /// </summary>
        public bool Equals(ZoneItem other) => other != null
            && this.Name == other.Name
            && object.Equals(this.Meta, other.Meta);

        public override int GetHashCode()
        {
            int hash = unchecked((int)2166136261 * 16777619);
            hash = unchecked(hash ^ this.Name?.GetHashCode() ?? 0) * 16777619;
            hash = unchecked(hash ^ this.Meta?.GetHashCode() ?? 0);
            return hash;
        }

        /// <summary>
        /// The item's name serves as its ID.
        /// </summary>
        public override object GetId() => this.Name;

        /// <summary>
        /// Meta is cloned as well, and it stays null when the source has none.
        /// </summary>
        public ZoneItem DeepClone() => new ZoneItem()
        {
            Name = this.Name,
            IsTable = this.IsTable,
            Meta = this.Meta?.DeepClone(),
        };

        object IDeepCloneable.DeepClone() => this.DeepClone();
    }
}
