/*
 * A receipt line that pairs a required PLU identifier with an optional PLU object and a quantity.
 * Every constructor chains to the three-argument one, which rejects a default identifier. The Plu
 * setter keeps the object consistent with that identifier. Equality compares identifier and
 * quantity by value but the PLU object by reference, and deep cloning copies the PLU object while
 * reusing identifier and quantity.
 */
using System;
using CyroRex.Data;
using CyroRex.mPOS.Core.Models;
using CyroRex.Math;
using CyroRex.Common.Extensions;
using CyroRex.Reflection.Extensions;

namespace CyroRex.mPOS.Core.Models
{
    public class PluReceiptItem : IPluReceiptItem, IDeepCloneable<PluReceiptItem>, IDeepCloneable
    {
        Plu plu;

        public PluReceiptItem() : base()
        {
        }

        public PluReceiptItem(CyroRex.mPOS.Core.Models.PluId pluId, CyroRex.Math.Quantity quantity) : this(pluId, null, quantity)
        {
        }

        /// <summary>
        /// Takes the identifier from PluId.Create applied to the given object.
        /// </summary>
        public PluReceiptItem(CyroRex.mPOS.Core.Models.Plu plu, CyroRex.Math.Quantity quantity) : this(plu.IfNotNull<Plu, PluId>(CyroRex.mPOS.Core.Models.PluId.Create), plu, quantity)
        {
        }

        public PluReceiptItem(CyroRex.mPOS.Core.Models.PluId pluId, CyroRex.mPOS.Core.Models.Plu plu, CyroRex.Math.Quantity quantity)
        {
            // The identifier is read-only, so it is fixed here and must be meaningful.
            if (pluId.EqualsDefaultValue())
            {
                throw new ArgumentException("Value can not be empty.", nameof(pluId));
            }

            this.PluId = pluId;
            this.Plu = plu;
            this.Quantity = quantity;
        }
        
        public CyroRex.mPOS.Core.Models.PluId PluId { get; }

        public CyroRex.mPOS.Core.Models.Plu Plu
        {
            get => this.plu;
            set
            {
                // A null value is ignored rather than stored, so once a PLU is set it cannot be
                // cleared.
                if (value != null)
                {
                    if (CyroRex.mPOS.Core.Models.PluId.Create(value) != this.PluId)
                    {
                        throw new InvalidOperationException("Invalid PLU.");
                    }

                    this.plu = value;
                }
            }
        }

        public Quantity Quantity { get; set; }

        public override bool Equals(object obj) => Equals(obj as PluReceiptItem);

        public bool Equals(PluReceiptItem other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return other != null
                && this.PluId == other.PluId
                && ReferenceEquals(this.Plu, other.Plu)
                && this.Quantity == other.Quantity;
        }

        public override int GetHashCode()
        {
            const int offset = unchecked((int)2166136261);
            const int prime = 16777619;
            int? hashCode = offset;
            hashCode = unchecked(hashCode * prime ^ this.PluId.GetHashCode());
            // With Plu null, the lifted operators yield null, so GetValueOrDefault below restarts
            // the hash at 0 before mixing in Quantity.
            hashCode = unchecked(hashCode * prime ^ this.Plu?.GetHashCode());
            return unchecked(hashCode.GetValueOrDefault() * prime ^ this.Quantity.GetHashCode());
        }

        public PluReceiptItem DeepClone()
        {
            var plu = this.Plu?.DeepClone();
            return new PluReceiptItem(this.PluId, plu, this.Quantity);
        }

        object IDeepCloneable.DeepClone() => this.DeepClone();
    }
}
