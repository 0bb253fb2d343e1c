/*
 * Holds a ticket's state as internal fields behind pass-through properties, with value-style
 * equality and cloning. DeepClone copies the nested close info, employee, customer, payments and
 * items through their own DeepClone, while ShallowClone keeps sharing them. Equals, the == and !=
 * operators and GetHashCode all cover the same fourteen members.
 */
using System;
using CyroRex.Data;
using CyroRex.Math;

namespace CyroRex.mPOS.Core.Models
{
	internal class TicketData
		: IDeepCloneable<TicketData>
	{
		/// <summary>
		/// The fields are internal, so code in this assembly can read or set them directly. The
		/// properties add no logic, so either route has the same effect.
		/// </summary>
		internal string id;
		internal string name;
		internal DateTime openDate;
		internal TicketCloseInfo closeInfo;
		internal PurchaseType purchaseType;
		internal TicketLocation? location;
		internal CustomerInfo customer;
		internal string originDeviceName;
		internal UserInfo employee;
		internal TicketItems items;
		internal TicketPayments payments;
		internal decimal discountRate;
		internal string currencyLabel;
		internal Money roundingAmount;

		public string Id { get { return id; } set { id = value; } }
		public string Name { get { return name; } set { name = value; } }
		public DateTime OpenDate { get { return openDate; } set { openDate = value; } }
		public TicketCloseInfo CloseInfo { get { return closeInfo; } set { closeInfo = value; } }
		public PurchaseType PurchaseType { get { return purchaseType; } set { purchaseType = value; } }
		public TicketLocation? Location { get { return location; } set { location = value; } }
		public CustomerInfo Customer { get { return customer; } set { customer = value; } }
		public string OriginDeviceName { get { return originDeviceName; } set { originDeviceName = value; } }
		public UserInfo Employee { get { return employee; } set { employee = value; } }
		public TicketItems Items { get { return items; } set { items = value; } }
		public TicketPayments Payments { get { return payments; } set { payments = value; } }
		public decimal DiscountRate { get { return discountRate; } set { discountRate = value; } }
		public string CurrencyLabel { get { return currencyLabel; } set { currencyLabel = value; } }
		public Money RoundingAmount { get { return roundingAmount; } set { roundingAmount = value; } }

		public TicketData DeepClone()
		{
			// Each nested clone is taken only when the member is non-null, so a missing close
			// info, employee, customer, payment list or item list stays null in the copy. Strings,
			// dates, the discount, the nullable location and the rounding amount are assigned as
			// they are.
			var closeInfo = CloseInfo?.DeepClone();
			var employee = Employee?.DeepClone();
			var customer = Customer?.DeepClone();
			var payments = Payments?.DeepClone();
			var items = Items?.DeepClone();

			return new TicketData
			{
				Id = Id,
				Name = Name,
				OpenDate = OpenDate,
				CloseInfo = closeInfo,
				purchaseType = purchaseType,
				Location = Location,
				Customer = customer,
				OriginDeviceName = OriginDeviceName,
				Employee = employee,
				Items = items,
				Payments = payments,
				DiscountRate = DiscountRate,
				CurrencyLabel = CurrencyLabel,
				RoundingAmount = RoundingAmount,
			};
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as TicketData);
		}

		public bool Equals(TicketData other)
		{
			if (ReferenceEquals(this, other)) return true;
			if ((object)other == null) return false;

			// Members of reference types are compared with their own == operators, which means
			// reference identity for any type that defines none.
			return Id == other.Id
				&& Name == other.Name
				&& OpenDate == other.OpenDate
				&& CloseInfo == other.CloseInfo
				&& this.PurchaseType == other.PurchaseType
				&& Location == other.Location
				&& Customer == other.Customer
				&& OriginDeviceName == other.OriginDeviceName
				&& Employee == other.Employee
				&& Items == other.Items
				&& Payments == other.Payments
				&& DiscountRate == other.DiscountRate
				&& CurrencyLabel == other.CurrencyLabel
				&& RoundingAmount == other.RoundingAmount;
		}

		public static bool operator ==(TicketData item1, TicketData item2)
		{
			// Two nulls count as equal through ReferenceEquals, and exactly one null is unequal,
			// so Equals is never reached with a null argument here.
			if (ReferenceEquals(item1, item2)) return true;
			if ((object)item1 == null || (object)item2 == null) return false;

			return item1.Equals(item2);
		}

		public static bool operator !=(TicketData item1, TicketData item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			// Uses FNV-style folding: each member's hash is xored in and the result is multiplied
			// by the FNV prime, so member order changes the result. The rounding amount is xored
			// last without a multiply.
			const int prime = 16777619;
			int basis = unchecked((int)(2166136261 * prime));

			int hash = basis;
			hash = ((hash ^ Id?.GetHashCode()) ?? 0) * prime;
			hash = ((hash ^ Name?.GetHashCode()) ?? 0) * prime;
			hash = (hash ^ OpenDate.GetHashCode()) * prime;
			hash = ((hash ^ CloseInfo?.GetHashCode()) ?? 0) * prime;
			hash = (hash ^ this.PurchaseType.GetHashCode()) * prime;
			hash = ((hash ^ Location?.GetHashCode()) ?? 0) * prime;
			hash = ((hash ^ this.Customer?.GetHashCode()) ?? 0) * prime;
			hash = ((hash ^ OriginDeviceName?.GetHashCode()) ?? 0) * prime;
			hash = ((hash ^ Employee?.GetHashCode()) ?? 0) * prime;
			hash = ((hash ^ Items?.GetHashCode()) ?? 0) * prime;
			hash = ((hash ^ Payments?.GetHashCode()) ?? 0) * prime;
			hash = (hash ^ DiscountRate.GetHashCode()) * prime;
			hash = ((hash ^ CurrencyLabel?.GetHashCode()) ?? 0) * prime;

			return hash ^ RoundingAmount.GetHashCode();
		}

		#region Cloning

		public TicketData ShallowClone()
		{
			// MemberwiseClone copies field values only, so the clone and the original share the
			// same items, payments and other nested objects.
			return (TicketData)this.MemberwiseClone();
		}

		object IDeepCloneable.DeepClone()
		{
			// The untyped interface call is routed to the typed DeepClone, so both return the same
			// kind of deep copy.
			return ((IDeepCloneable<TicketData>)this).DeepClone();
		}

		#endregion
	}
}
