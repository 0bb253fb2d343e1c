/*
 * An observable list of zone items. Its deep copy clones each item, so the copy and the source
 * share no ZoneItem instances.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CyroRex.Data;

namespace CyroRex.mPOS.Core.Models
{
    public sealed class ZoneItems : ObservableCollection<ZoneItem>, IDeepCloneable<ZoneItems>
    {
        #region Ctors
        
        public ZoneItems()
        {
        }

        public ZoneItems(IList<ZoneItem> items)
            : base(items)
        {
        }

        #endregion

        #region IDeepCloneable
        
        public ZoneItems DeepClone()
        {
            // Each item is cloned through ZoneItem.DeepClone, which also copies its metadata, and
            // the results are gathered into a new list for the new collection.
            var zoneItems = this
                            .Select(i => i.DeepClone())
                            .ToList();
            
            return new ZoneItems(zoneItems);
        }

        object IDeepCloneable.DeepClone()
        {
            return this.DeepClone();
        }

        #endregion
        
        #region Static members
        
        /// <summary>
        /// This is one instance shared by every reference to Empty.
        /// </summary>
        public static readonly ZoneItems Empty = new ZoneItems();

        #endregion
    }
}
