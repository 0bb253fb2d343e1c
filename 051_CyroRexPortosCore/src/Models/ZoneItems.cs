/*
 * An observable list of zone items whose deep clone copies each item into a new collection,
 * leaving the original items untouched.
 */
namespace CyroRex.Portos.Core.Models
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using CyroRex.Data;

    public sealed class ZoneItems : ObservableCollection<ZoneItem>, IDeepCloneable<ZoneItems>
    {
        public ZoneItems()
        {
        }

        public ZoneItems(IList<ZoneItem> items)
            : base(items)
        {
        }

        public ZoneItems DeepClone() => new ZoneItems(this.Select(i => i.DeepClone()).ToList());

        object IDeepCloneable.DeepClone() => this.DeepClone();

        /// <summary>
        /// Requires both a matching name and IsTable, so an item with that name that is not a table
        /// does not count.
        /// </summary>
        public bool ContainsTableWithName(string tableName) =>
            this.Any(i => i.Name == tableName && i.IsTable);
    }
}
