/*
 * Keeps a list of CashTransfer items whose equality ignores order. Equals and GetHashCode both go
 * through one static CollectionComparer set to Irrespective, and DeepClone builds a new list from
 * cloned items.
 */
using System.Collections.Generic;
using System.Linq;
using CyroRex.Collections.Comparers;
using CyroRex.Data;
using CyroRex.Data.Extensions;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Interfaces;

namespace CyroRex.mPOS.Core.Models
{
    public sealed class CashTransfers : DomainObjectList<CashTransfer>,
        CyroRex.Data.IDeepCloneable<CashTransfers>
    {
        /// <summary>
        /// With order-irrespective comparison, transfers [a, b] and [b, a] count as equal;
        /// GetHashCode uses the same comparer, so equal lists hash alike.
        /// </summary>
        static readonly CollectionComparer<CashTransfer> cashTransfersComparer =
            new CollectionComparer<CashTransfer>(CollectionOrderComparision.Irrespective);

        public CashTransfers() { }

        public CashTransfers(IList<CashTransfer> items) :
            base(items)
        {
        }

        #region Methods

        /// <summary>
        /// The as cast turns any argument that is not a CashTransfers into null before it reaches
        /// the comparer.
        /// </summary>
        public override bool Equals(object obj) => this.Equals(obj as CashTransfers);

        public bool Equals(IEnumerable<CashTransfer> other)
        {
            return cashTransfersComparer.Equals(this, other);
        }

        public override int GetHashCode()
        {
            return cashTransfersComparer.GetHashCode(this);
        }

        /// <summary>
        /// Items are cloned through the DeepClone extension and materialised with ToList before
        /// being handed to the IList constructor.
        /// </summary>
        public CashTransfers DeepClone() => new CashTransfers
            (
                items: this.Items.DeepClone().ToList()
            );

        object IDeepCloneable.DeepClone() => this.DeepClone();

        #endregion

        #region Statics

        public static bool operator ==(CashTransfers item1, CashTransfers item2)
        {
            if (ReferenceEquals(item1, item2))
                return true;
            if (item1 is null || item2 is null)
                return false;
            return item1.Equals(item2);
        }

        public static bool operator !=(CashTransfers item1, CashTransfers item2) =>
            !(item1 == item2);

        #endregion
    }
}
