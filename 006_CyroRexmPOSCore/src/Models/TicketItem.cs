/*
 * Models one line of a ticket. TicketItemData holds the raw values, and TicketItem exposes them
 * with a shared validator, notifications for derived prices, edit transactions, splitting and
 * storno. Every TicketItem setter writes into the current data object through the base SetValue,
 * so that object can be swapped whole during editing. BeginEdit puts a deep copy in place and
 * keeps the original as backup; CancelEdit writes the backup back through the setters, and EndEdit
 * drops it. TicketItem equality and hashing go to the data, so two items holding the same values
 * compare equal.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using CyroRex.Data;
using CyroRex.mPOS.Core.Helpers;
using CyroRex.mPOS.Core.Validators;
using CyroRex.Math;
using CyroRex.Math.Extensions;
using CyroRex.Validation;

namespace CyroRex.mPOS.Core.Models
{
    /// <summary>
    /// Plain value holder for a ticket line. Equality covers all six fields and compares Plu with
    /// TicketItemPlu's == operator, which compares PLU contents rather than references.
    /// </summary>
    internal sealed class TicketItemData
        :IDeepCloneable<TicketItemData>
        ,IEquatable<TicketItemData>
    {
        /// <summary>
        /// The fields are internal so TicketItem can pass them by ref to SetValue; the properties
        /// below read and write them with no checks.
        /// </summary>
        internal uint? id;
        internal TicketItemPlu plu;
        internal string comment;
        internal Money unitPriceBrutto;
        internal Quantity quantity;
        internal decimal discountRate;

        public uint? Id
        {
            get => id;
            set => id = value;
        }

        public TicketItemPlu Plu
        {
            get => plu;
            set => plu = value;
        }

        public string Comment
        {
            get => comment;
            set => comment = value;
        }

        public Money UnitPriceBrutto
        {
            get => unitPriceBrutto;
            set => unitPriceBrutto = value;
        }

        public Quantity Quantity
        {
            get => quantity;
            set => quantity = value;
        }

        public decimal DiscountRate
        {
            get => discountRate;
            set => discountRate = value;
        }

       

        /// <summary>
        /// Plu gets its own deep copy and the other members are copied by assignment, so changes
        /// made through the copy leave this instance untouched.
        /// </summary>
        public TicketItemData DeepClone()
        {
            return new TicketItemData 
            { 
                Id = Id, 
                Plu = Plu?.DeepClone(), 
                Comment = Comment,
                UnitPriceBrutto = UnitPriceBrutto, 
                Quantity = Quantity, 
                DiscountRate = DiscountRate
            };
        }

        object IDeepCloneable.DeepClone ()
        {
            return DeepClone();
        }

        public override bool Equals (object obj)
        {
            return Equals( obj as TicketItemData );
        }

        public bool Equals (TicketItemData other)
        {
            if( ReferenceEquals( this, other ))
            {
                return true;
            }

            return other != null
                && Id == other.Id
                && Plu == other.Plu
                    && Comment == other.Comment
                    && UnitPriceBrutto == other.UnitPriceBrutto
                    && Quantity == other.Quantity
                    && DiscountRate == other.DiscountRate;
        }

        public static bool operator == (TicketItemData item1, TicketItemData item2)
        {
            if( ReferenceEquals( item1, item2 ))
            {
                return true;
            }

            if( ( object )item1 == null || ( object )item2 == null )
            {
                return false;
            }

            return item1.Equals( item2 );
        }

        public static bool operator != (TicketItemData item1, TicketItemData item2)
        {
            return !( item1 == item2 );
        }

        /// <summary>
        /// Combines, in a multiply-and-xor chain, the same six fields that Equals compares.
        /// </summary>
        public override int GetHashCode ()
        {
            // Overflow is fine, just wrap
            unchecked
            {
                int hash = ( int )2166136261;

                hash = hash * 16777619 ^ Id?.GetHashCode() ?? 0;
                hash = hash * 16777619 ^ Plu?.GetHashCode() ?? 0;
                hash = hash * 16777619 ^ Comment?.GetHashCode() ?? 0;
                hash = hash * 16777619 ^ UnitPriceBrutto.GetHashCode();
                hash = hash * 16777619 ^ Quantity.GetHashCode();
                hash = hash * 16777619 ^ DiscountRate.GetHashCode();

                return hash;
            }
        }
    }

    public class TicketItem
        :DomainObject
        ,IDeepCloneable<TicketItem>
        ,IEquatable<TicketItem>
        ,IEditableObject
    {
        /// <summary>
        /// One validator instance is shared by every ticket item and handed to the base class.
        /// </summary>
        private static readonly TicketItemValidator validator = new TicketItemValidator();

        /// <summary>
        /// isEditing marks an open BeginEdit, and backupData holds the pre-edit data object while
        /// the edit is open; data is always the object that the properties read and write.
        /// </summary>
        private bool isEditing;
        private TicketItemData data;
        private TicketItemData backupData;

        public TicketItem()
            : base(validator)
        {
            data = new TicketItemData();
        }

        public TicketItem(TicketItemPlu ticketItemPlu)
            :this()
        {
            Plu = ticketItemPlu;
        }

        #region Properties

        public uint? Id
        {
            get => data.id;
            set => SetValue(ref data.id, value);
        }

        public TicketItemPlu Plu
        {
            get => data.plu;
            set => SetValue(ref data.plu, value);
        }

        public string Comment
        {
            get => data.comment;
            set => SetValue(ref data.comment, value);
        }

        public Money UnitPriceBrutto
        {
            get => data.unitPriceBrutto;
            set => SetValue(ref data.unitPriceBrutto, value);
        }

        public Quantity Quantity
        {
            get => data.quantity;
            set => SetValue(ref data.quantity, value);
        }

        public decimal DiscountRate
        {
            // Both the setter and the getter pass the rate through RoundTo(2), so the stored rate
            // and every price derived from DiscountRate use the same value.
            get => data.discountRate.RoundTo( 2 );
            set => SetValue(ref data.discountRate, value.RoundTo(2));
        }

        /// <summary>
        /// These values are computed on every read and never stored. DiscountAmount covers only
        /// this line's own rate, with no ticket-level rate.
        /// </summary>
        public Money UnitPriceNetto => UnitPriceBrutto.ApplyDiscount(DiscountRate);
        public Money TotalPriceBrutto => Quantity.Amount * UnitPriceBrutto;
        public Money TotalPriceNetto => Quantity.Amount * UnitPriceNetto;
        public Money DiscountAmount => TotalPriceBrutto - TotalPriceNetto;
        public bool HasDiscount => DiscountRate != decimal.Zero;
        public bool HasComment => !string.IsNullOrEmpty(Comment);

        public TicketItemIncomeType IncomeType
        {
            get
            {
                // A total of zero or more is Positive. A negative total with a unit price of zero
                // or less is Negative, e.g. quantity 2 at -5. A negative total with a positive
                // unit price means a negative quantity, e.g. -2 at 5 after Storno, and is
                // Repayment. By contrast, -2 at -5 gives a total of 10 and is Positive.
                if( TotalPriceBrutto.Amount >= decimal.Zero )
                {
                    return TicketItemIncomeType.Positive;
                }
                else if( UnitPriceBrutto.Amount <= decimal.Zero )
                {
                    return TicketItemIncomeType.Negative;
                }
                else
                {
                    return TicketItemIncomeType.Repayment;
                }
            }
        }

        #endregion

        public void BeginEdit ()
        {
            // A second call while editing returns early, so the first backup is kept.
            if( isEditing )
            {
                return;
            }

            // The clone becomes the live data and the original becomes the backup, so edits never
            // reach the backup. The swap bypasses the setters.
            var editingData = data.DeepClone();
            
            isEditing = true;
            backupData = data;
            data = editingData;
        }

        /// <summary>
        /// Writes the backup values, including the PLU, back through the setters so change
        /// notifications fire.
        /// </summary>
        public void CancelEdit ()
        {
            if( !isEditing )
            {
                return;
            }
            
            isEditing = false;
            // The working copy stays as data, and Initialize overwrites its values from the backup
            // one setter at a time.
            Initialize( backupData );
        }

        public void EndEdit ()
        {
            if( !isEditing )
            {
                return;
            }
            
            isEditing = false;
            backupData = null;
        }

        public void Storno ()
        {
            // Clears Id and multiplies the quantity by -1, e.g. 3 becomes -3; with a positive unit
            // price the line's IncomeType becomes Repayment.
            Id = null;
            Quantity *= decimal.MinusOne;
        }

        /// <summary>
        /// Returns unit price netto calculated with given ticket discount rate.
        /// </summary>
        /// <param name="ticketDiscountRate"></param>
        /// <returns></returns>
        public Money GetUnitPriceNetto (decimal ticketDiscountRate)
        {
            var plu = Plu;
            if( plu == null )
            {
                throw new InvalidOperationException("PLU is not set.");
            }

            // A PLU that forbids discounts gets the brutto price with neither the item rate nor
            // the ticket rate applied. Otherwise DiscountRateHelper merges the two rates and the
            // result is applied once.
            if( !plu.IsDiscountAllowed)
            {
                return UnitPriceBrutto;
            }

            var combinedDiscountRate = DiscountRateHelper.GetCombinedDiscountRate( DiscountRate, ticketDiscountRate );
            return UnitPriceBrutto.ApplyDiscount( combinedDiscountRate );
        }

        /// <summary>
        /// Returns total price netto calculated with given ticket discount rate.
        /// </summary>
        /// <param name="ticketDiscountRate"></param>
        /// <returns></returns>
        public Money GetTotalPriceNetto (decimal ticketDiscountRate)
        {
            var plu = Plu;
            if( plu == null )
            {
                throw new InvalidOperationException("PLU is not set.");
            }

            // This branch returns TotalPriceBrutto directly, so it needs its own PLU check. The
            // other branch multiplies the already discounted unit price by the quantity amount.
            if( !plu.IsDiscountAllowed)
            {
                return TotalPriceBrutto;
            }

            return GetUnitPriceNetto( ticketDiscountRate ) * Quantity.Amount;
        }

        public void UpdateQuantity (decimal deltaAmount)
        {
            // Keeps the current unit and adds deltaAmount, where a negative delta reduces the
            // quantity. The new Quantity is assigned through the setter in one step.
            var quantity = Quantity;
            var unit = quantity.Unit;
            var amount = quantity.Amount + deltaAmount;
            var newQuantity = new Quantity( amount, unit );
            
            Quantity = newQuantity;
        }

        public TicketItem Split (decimal quantityAmount)
        {
            var unit = Quantity.Unit;
            var quantity = new Quantity(quantityAmount, unit);
            
            return Split(quantity);
        }

        public TicketItem Split (Quantity quantity)
        {
            // compareValue flips the sign for items with a negative quantity, so both checks work
            // on magnitudes: the split must have the item's sign and a magnitude above zero and at
            // most the item's. E.g. for item -5, a split of -2 gives running 2 and total 5 and is
            // allowed, while a split of 2 gives running -2 and throws.
            var compareValue = Quantity.Amount < decimal.Zero ? -1 : 1;
            var newItemQuantity = Quantity - quantity;
            var runningQuantity = quantity.Amount * compareValue;
            var totalQuantity = Quantity.Amount * compareValue;
            if( runningQuantity <= decimal.Zero 
                || runningQuantity > totalQuantity )
            {
                throw new ArgumentOutOfRangeException(
                    nameof( quantity ),
                    $"Invalid split quantity. Item with quantity {Quantity.Amount} cannot be split by quantity {quantity.Amount}." );
            }

            // This item is reduced only after validation. Splitting off the full amount is allowed
            // and leaves this item at zero; 5 split by 2 leaves 3 here and puts 2 in the new item.
            Quantity = newItemQuantity;

            // The new item is cloned from the already reduced data, gets a null Id so it is a new
            // line, and then has its quantity replaced by the split amount.
            var newItem = DeepClone();
            newItem.Id = null;
            newItem.Quantity = quantity;

            return newItem;
        }

        public TicketItem DeepClone()
        {
            // Copies the live data, so during an open edit the clone holds the edited values; the
            // clone itself is not in edit mode.
            return Create( data.DeepClone() );
        }

        // Factory method. Ensures data is always valid.
        internal static TicketItem Create(TicketItemData ticketItemData)
        {
            if( ticketItemData == null )
            {
                throw new ArgumentNullException(nameof(ticketItemData));
            }

            // The constructor sets Plu, and Initialize then writes every value, Plu included,
            // between the base BeginInit and EndInit calls.
            var result = new TicketItem(ticketItemData.Plu);
            result.BeginInit();
            result.Initialize( ticketItemData );
            result.EndInit();

            return result;
        }

        // Initialization from given data. Use only in constructors and in cancelling edit.
        internal void Initialize(TicketItemData ticketItemData)
        {
            if( ticketItemData == null )
            {
                throw new ArgumentNullException(nameof(ticketItemData));
            }

            // Each value goes through its property setter, so DiscountRate is rounded again and
            // the base SetValue sees every field.
            Id = ticketItemData.Id;
            Plu = ticketItemData.Plu;
            Comment = ticketItemData.Comment;
            UnitPriceBrutto = ticketItemData.UnitPriceBrutto;
            Quantity = ticketItemData.Quantity;
            DiscountRate = ticketItemData.DiscountRate;
        }

        protected override void OnPropertyChanged(object sender, string propertyName)
        {
            base.OnPropertyChanged(sender, propertyName);

            // Raises the properties derived from the changed one. Quantity and UnitPriceBrutto
            // changes reach DiscountAmount and TotalPriceNetto only through the TotalPriceBrutto
            // and DiscountAmount cases, and those act only if raising a property comes back
            // through this override. A new derived property must be added here.
            switch( propertyName )
            {
                case nameof(Quantity):
                    RaisePropertyChanged( () => TotalPriceBrutto );
                    RaisePropertyChanged( () => IncomeType );
                    break;

                case nameof(UnitPriceBrutto):
                    RaisePropertyChanged( () => TotalPriceBrutto );
                    RaisePropertyChanged( () => IncomeType );
                    RaisePropertyChanged( () => UnitPriceNetto );
                    break;

                case nameof(DiscountRate):
                    RaisePropertyChanged( () => HasDiscount );
                    RaisePropertyChanged( () => UnitPriceNetto );
                    RaisePropertyChanged( () => DiscountAmount );
                    break;

                case nameof( Comment ):
                    RaisePropertyChanged( () => HasComment );
                    break;

                case nameof(TotalPriceBrutto):
                    RaisePropertyChanged( () => IncomeType );
                    RaisePropertyChanged( () => DiscountAmount );
                    break;
                    
                case nameof(DiscountAmount):
                    RaisePropertyChanged( () => TotalPriceNetto );
                    break;
            }
        }

        object IDeepCloneable.DeepClone ()
        {
            return DeepClone();
        }

        public override int GetHashCode()
        {
            // Hashing follows the data values, not the instance, so an item's hash changes
            // whenever any of its fields change.
            return data.GetHashCode ();
        }

        public override bool Equals (object obj)
        {
            return Equals( obj as TicketItem );
        }

        public bool Equals (TicketItem other)
        {
            // other != null uses the overloaded operator, which returns before calling Equals when
            // one side is null, so this does not recurse.
            return other != null && data == other.data;
        }

        public static bool operator == (TicketItem item1, TicketItem item2)
        {
            if( ReferenceEquals( item1, item2 ))
            {
                return true;
            }
            
            if( ( object )item1 == null || ( object )item2 == null )
            {
                return false;
            }
            
            return item1.Equals( item2 );
        }

        public static bool operator != (TicketItem item1, TicketItem item2)
        {
            return !( item1 == item2 );
        }
    }
}
