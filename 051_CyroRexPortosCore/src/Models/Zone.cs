/*
 * Models a named zone that holds items. It is keyed and identified by its name under the "zones"
 * resource name, uses a shared static validator, and has a deep clone that also carries the
 * version.
 */
namespace CyroRex.Portos.Core.Models
{
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using CyroRex.Data;
    using CyroRex.Portos.Core.Validators;

    public sealed class Zone : VersionableResource, IDeepCloneable<Zone>
    {
        private static readonly ZoneValidator validator = new ZoneValidator();

        public Zone(string name)
            : base("zones", validator)
        {
            this.Name = name;
            this.Items = new ZoneItems();
        }

        [Key]
        public string Name { get; set; }

        public string DefaultFiscalName { get; set; }

        public ZoneItems Items { get; set; }

        public int? SortHint { get; set; }

        /// <summary>
        /// Matches any item by name, whether or not it is a table, unlike
        /// ZoneItems.ContainsTableWithName.
        /// </summary>
        public bool HasTableWithName(string tableName) =>
            this.Items.Any(t => t.Name == tableName);

        public override string GetId() => this.Name;

        public new Zone DeepClone()
        {
            var clone = new Zone(this.Name)
            {
                DefaultFiscalName = this.DefaultFiscalName,
                Items = this.Items.DeepClone(),
                SortHint = this.SortHint
            };

            // Version state is copied after construction, because the new Zone starts at the
            // default version.
            clone.SetVersionFrom(this);

            return clone;
        }

        object IDeepCloneable.DeepClone() => this.DeepClone();
    }
}
