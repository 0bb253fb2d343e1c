/*
 * Describes one named element of a zone, flagged as a table or not, with optional layout metadata,
 * plus value equality and deep copying.
 */
using CyroRex.Data;
using CyroRex.mPOS.Core.Validators;

namespace CyroRex.mPOS.Core.Models
{
    public sealed class ZoneItem : Model, IDeepCloneable<ZoneItem>
    {
        #region Ctors

        public ZoneItem() : base(validator)
        {
        }

        #endregion
        
        #region Properties
        
        public string Name
        {
            get { return name; }
            set { SetValue(ref name, value, nameof(Name)); }
        }

        public bool IsTable
        {
            get { return isTable; }
            set { SetValue(ref isTable, value, nameof(IsTable)); }
        }

        public ZoneItemMeta Meta
        {
            get { return meta; }
            set { SetValue(ref meta, value, nameof(Meta)); }
        }

        #endregion
        
        #region Overrides of Object
        
        public override bool Equals(object obj) => obj is ZoneItem other && Equals(other);

        /// <summary>
        /// Equality covers Name and Meta only, so two items that differ just in IsTable are equal.
        /// Meta goes through object.Equals: two null metas match, and non-null ones use
        /// ZoneItemMeta's value equality.
        /// </summary>
        public bool Equals(ZoneItem other)
        {
            return other != null
                   && this.Name == other.Name
                   && object.Equals(this.Meta, other.Meta);
        }

        /// <summary>
        /// Hashes the same two fields that Equals compares, so equal items give equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hash = (int) 2166136261;
                hash = hash * 16777619 ^ name?.GetHashCode() ?? 0;
                hash = hash * 16777619 ^ meta?.GetHashCode() ?? 0;
                return hash;
            }
        }

        #endregion

        #region Model

        /// <summary>
        /// The name serves as the item's id.
        /// </summary>
        public override object GetId() => Name;

        #endregion

        #region Fields
        
        private static readonly ZoneItemValidator validator = new ZoneItemValidator();

        private string name;
        private bool isTable;
        private ZoneItemMeta meta;

        #endregion
        
        #region IDeepCloneable

        public ZoneItem DeepClone()
        {
            var instance = new ZoneItem();
            instance.BeginInit();
            instance.Name           = this.Name;
            instance.IsTable        = this.IsTable;
            // The copy gets its own ZoneItemMeta instance, so editing the copy's layout properties
            // leaves this item's meta unchanged.
            instance.Meta           = this.Meta?.DeepClone();
            instance.EndInit();
            return instance;
        }

        object IDeepCloneable.DeepClone()
        {
            return this.DeepClone();
        }

        #endregion
    }
}
