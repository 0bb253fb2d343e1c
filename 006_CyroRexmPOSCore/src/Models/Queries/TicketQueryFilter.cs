/*
 * Gathers every criterion a ticket query can use into one filter object. The constructor builds
 * the custom operation filters for flags computed from a ticket and registers each under its name.
 * It then asks the base class for plain member filters on ticket fields, the nested close info,
 * location, customer and employee records, and item PLU data. Callers set criteria through the
 * typed properties, as ByDailySalesReport does with preset values. Equality and hashing walk the
 * same full set of filter properties.
 */
using System;
using CyroRex.NData;
using CyroRex.NData.Providers;
using CyroRex.NData.Extensions;

namespace CyroRex.mPOS.Core.Models.Queries
{
	public class TicketQueryFilter : QueryFilter<Ticket>, IEquatable<TicketQueryFilter>
	{
		/// <summary>
		/// Without a provider, the filter gets a NoOp operation provider and passes it to every
		/// named custom filter below.
		/// </summary>
		public TicketQueryFilter()
			: this(new NoOpQueryModelFilterOperationProvider())
		{ }

		public TicketQueryFilter(IQueryModelFilterOperationProvider operationProvider)
			: base(operationProvider)
		{
			// Each custom filter is built with the same name it is registered under, so it can be
			// reached through its typed property and by that name in the base filter set.
			this.DeviceName = new TicketDeviceNameQueryModelFilter("DeviceName", operationProvider);
			this.AddFilter("DeviceName", this.DeviceName);

			this.IsClosed = new TicketIsClosedQueryModelFilter("IsClosed", operationProvider);
			this.AddFilter("IsClosed", this.IsClosed);

			this.HasCustomer = new TicketHasCustomerQueryModelFilter("HasCustomer", operationProvider);
			this.AddFilter("HasCustomer", this.HasCustomer);

			this.HasNegativeItem = new TicketHasNegativeItemQueryModelFilter("HasNegativeItem", operationProvider);
			this.AddFilter("HasNegativeItem", this.HasNegativeItem);

			this.HasReturnedItem = new TicketHasReturnedItemQueryModelFilter("HasReturnedItem", operationProvider);
			this.AddFilter("HasReturnedItem", this.HasReturnedItem);

			this.HasDiscount = new TicketHasDiscountQueryModelFilter("HasDiscount", operationProvider);
			this.AddFilter("HasDiscount", this.HasDiscount);

			// Plain member filters come from the base GetFilterFor, each keyed by a name and bound
			// to a selector on the ticket.
			this.Id = this.GetFilterFor<string>("Id", x => x.Id);
			this.Name = this.GetFilterFor<string>("Name", x => x.Name);
			this.PurchaseType = this.GetFilterFor<PurchaseType>("PurchaseType", x => x.PurchaseType);
			this.OriginDeviceName = this.GetFilterFor<string>("OriginDeviceName", x => x.OriginDeviceName);
			this.CurrencyLabel = this.GetFilterFor<string>("CurrencyLabel", x => x.CurrencyLabel);
			this.DiscountRate = this.GetFilterFor<decimal>("DiscountRate", x => x.DiscountRate);
			this.OpenDate = this.GetFilterFor<DateTime>("OpenDate", x => x.OpenDate);

			// These selectors reach through CloseInfo, so the filters target fields of the
			// ticket's nested close record.
			this.CloseDate = this.GetFilterFor<DateTime>("CloseDate", x => x.CloseInfo.CloseDate);
			this.CloseInfoDeviceName = this.GetFilterFor<string>("CloseInfoDeviceName", x => x.CloseInfo.DeviceName);
			this.CloseInfoFiscalName = this.GetFilterFor<string>("CloseInfoFiscalName", x => x.CloseInfo.FiscalName);
			this.CloseInfoNumber = this.GetFilterFor<uint>("CloseInfoNumber", x => x.CloseInfo.Number);
			this.CloseInfoDailySalesReportNumber = this.GetFilterFor<uint>("CloseInfoDailySalesReportNumber",
				x => x.CloseInfo.DailySalesReportNumber);
			this.CloseInfoFiscalMemorySerialNumber = this.GetFilterFor<string>("CloseInfoFiscalMemorySerialNumber",
				x => x.CloseInfo.FiscalMemorySerialNumber);

			// Location is read through its Value member, so these filters target the table and
			// zone held inside it.
			this.LocationTableName = this.GetFilterFor<string>("LocationTableName", x => x.Location.Value.TableName);
			this.LocationZoneName = this.GetFilterFor<string>("LocationZoneName", x => x.Location.Value.ZoneName);
			
			this.CustomerCardId = this.GetFilterFor<string>("CustomerCardId", x => x.Customer.CardId);
			this.CustomerCRN = this.GetFilterFor<string>("CustomerCRN", x => x.Customer.CRN);
			this.CustomerName = this.GetFilterFor<string>("CustomerName", x => x.Customer.Name);
			this.CustomerVatId = this.GetFilterFor<string>("CustomerVatId", x => x.Customer.VatId);
			this.CustomerTaxId = this.GetFilterFor<string>("CustomerTaxId", x => x.Customer.TaxId);
			
			this.EmployeeUserName = this.GetFilterFor<string>("EmployeeUserName", x => x.Employee.UserName);

			// The two item filters take a dotted member path string instead of a lambda, naming
			// the PLU code and stock name under the ticket's items.
			this.ItemPluCode = this.GetFilterFor<int>("ItemPluCode", "Items.Plu.Code");
			this.ItemPluStockName = this.GetFilterFor<string>("ItemPluStockName", "Items.Plu.StockName");
		}

		/// <summary>
		/// The properties are get-only and set once in the constructor. ByDailySalesReport changes
		/// the filters' contents, never these references.
		/// </summary>
		public TicketIsClosedQueryModelFilter IsClosed { get; }
		public TicketHasCustomerQueryModelFilter HasCustomer { get; }
		public TicketHasNegativeItemQueryModelFilter HasNegativeItem { get; }
		public TicketHasReturnedItemQueryModelFilter HasReturnedItem { get; }
		public TicketHasDiscountQueryModelFilter HasDiscount { get; }

		public IQueryModelMemberFilter<Ticket, string> Id { get; }
		public IQueryModelMemberFilter<Ticket, string> Name { get; }
		public IQueryModelMemberFilter<Ticket, PurchaseType> PurchaseType { get; }
		public IQueryModelMemberFilter<Ticket, string> OriginDeviceName { get; }
		public IQueryModelMemberFilter<Ticket, string> CurrencyLabel { get; }
		public IQueryModelMemberFilter<Ticket, decimal> DiscountRate { get; }
		public TicketDeviceNameQueryModelFilter DeviceName { get; }
		public IQueryModelMemberFilter<Ticket, DateTime> OpenDate { get; }
		
		public IQueryModelMemberFilter<Ticket, DateTime> CloseDate { get; }
		public IQueryModelMemberFilter<Ticket, string> CloseInfoDeviceName { get; }
		public IQueryModelMemberFilter<Ticket, string> CloseInfoFiscalName { get; }
		public IQueryModelMemberFilter<Ticket, uint> CloseInfoNumber { get; }
		public IQueryModelMemberFilter<Ticket, uint> CloseInfoDailySalesReportNumber { get; }
		public IQueryModelMemberFilter<Ticket, string> CloseInfoFiscalMemorySerialNumber { get; }
		
		public IQueryModelMemberFilter<Ticket, string> LocationTableName { get; }
		public IQueryModelMemberFilter<Ticket, string> LocationZoneName { get; }

		public IQueryModelMemberFilter<Ticket, string> CustomerCardId { get; }
		public IQueryModelMemberFilter<Ticket, string> CustomerCRN { get; }
		public IQueryModelMemberFilter<Ticket, string> CustomerName { get; }
		public IQueryModelMemberFilter<Ticket, string> CustomerVatId { get; }
		public IQueryModelMemberFilter<Ticket, string> CustomerTaxId { get; }
		
		public IQueryModelMemberFilter<Ticket, string> EmployeeUserName { get; }
		
		public IQueryModelMemberFilter<Ticket, string> ItemPluStockName { get; }
		public IQueryModelMemberFilter<Ticket, int> ItemPluCode { get; }

		/// <summary>
		/// Both overrides funnel into the typed Equals. The as cast turns any object that is not a
		/// TicketQueryFilter into null, which compares unequal.
		/// </summary>
		public override bool Equals(object obj)
		{
			return Equals(obj as TicketQueryFilter);
		}

		public override bool Equals(QueryFilter<Ticket> other)
		{
			return Equals(other as TicketQueryFilter);
		}

		/// <summary>
		/// Two filters are equal when they are the same instance or when every filter property
		/// compares equal through object.Equals. The outcome therefore depends on how each filter
		/// type defines equality. A new property must be added here and in GetHashCode, so that
		/// equal filters keep hashing alike.
		/// </summary>
		public bool Equals(TicketQueryFilter other)
		{
			return other != null &&
				(ReferenceEquals(this, other) ||
				Equals(Id, other.Id) &&
				Equals(IsClosed, other.IsClosed) &&
				Equals(HasCustomer, other.HasCustomer) &&
				Equals(HasNegativeItem, other.HasNegativeItem) &&
				Equals(HasReturnedItem, other.HasReturnedItem) &&
				Equals(HasDiscount, other.HasDiscount) &&
				Equals(Name, other.Name) &&
				Equals(PurchaseType, other.PurchaseType) &&
				Equals(OriginDeviceName, other.OriginDeviceName) &&
				Equals(CurrencyLabel, other.CurrencyLabel) &&
				Equals(DiscountRate, other.DiscountRate) &&
				Equals(DeviceName, other.DeviceName) &&
				Equals(OpenDate, other.OpenDate) &&
				Equals(CloseDate, other.CloseDate) &&
				Equals(CloseInfoDeviceName, other.CloseInfoDeviceName) &&
				Equals(CloseInfoFiscalName, other.CloseInfoFiscalName) &&
				Equals(CloseInfoNumber, other.CloseInfoNumber) &&
				Equals(CloseInfoDailySalesReportNumber, other.CloseInfoDailySalesReportNumber) &&
				Equals(CloseInfoFiscalMemorySerialNumber, other.CloseInfoFiscalMemorySerialNumber) &&
				Equals(LocationTableName, other.LocationTableName) &&
				Equals(LocationZoneName, other.LocationZoneName) &&
				Equals(CustomerCardId, other.CustomerCardId) &&
				Equals(CustomerCRN, other.CustomerCRN) &&
				Equals(CustomerName, other.CustomerName) &&
				Equals(CustomerVatId, other.CustomerVatId) &&
				Equals(CustomerTaxId, other.CustomerTaxId) &&
				Equals(EmployeeUserName, other.EmployeeUserName) &&
				Equals(ItemPluStockName, other.ItemPluStockName) &&
				Equals(ItemPluCode, other.ItemPluCode));
		}

		public override int GetHashCode()
		{
			// The unchecked block lets the constant cast of 2166136261, which is above
			// int.MaxValue, compile. It also lets the multiplications wrap instead of throwing
			// under checked arithmetic.
			unchecked
			{
				const int hashingBase = (int)2166136261;
				const int hashingMultiplier = 16777619;

				int hash = hashingBase;
				// Each step multiplies the running hash by the multiplier and XORs in the next
				// property's hash. The order of these lines fixes the value, but only the set of
				// properties has to match Equals.
				hash = (hash * hashingMultiplier) ^ Id?.GetHashCode() ?? 0;
				hash = (hash * hashingMultiplier) ^ IsClosed?.GetHashCode() ?? 0;
				hash = (hash * hashingMultiplier) ^ HasCustomer?.GetHashCode() ?? 0;
				hash = (hash * hashingMultiplier) ^ HasNegativeItem?.GetHashCode() ?? 0;
				hash = (hash * hashingMultiplier) ^ HasReturnedItem?.GetHashCode() ?? 0;
				hash = (hash * hashingMultiplier) ^ HasDiscount?.GetHashCode() ?? 0;

				hash = (hash * hashingMultiplier) ^ Name?.GetHashCode() ?? 0;
				hash = (hash * hashingMultiplier) ^ PurchaseType?.GetHashCode() ?? 0;
				hash = (hash * hashingMultiplier) ^ OriginDeviceName?.GetHashCode() ?? 0;
				hash = (hash * hashingMultiplier) ^ CurrencyLabel?.GetHashCode() ?? 0;
				hash = (hash * hashingMultiplier) ^ DiscountRate?.GetHashCode() ?? 0;

				hash = (hash * hashingMultiplier) ^ DeviceName?.GetHashCode() ?? 0;
				hash = (hash * hashingMultiplier) ^ OpenDate?.GetHashCode() ?? 0;
				
				hash = (hash * hashingMultiplier) ^ CloseDate?.GetHashCode() ?? 0;
				hash = (hash * hashingMultiplier) ^ CloseInfoDeviceName?.GetHashCode() ?? 0;
				hash = (hash * hashingMultiplier) ^ CloseInfoFiscalName?.GetHashCode() ?? 0;
				hash = (hash * hashingMultiplier) ^ CloseInfoNumber?.GetHashCode() ?? 0;
				hash = (hash * hashingMultiplier) ^ CloseInfoDailySalesReportNumber?.GetHashCode() ?? 0;
				hash = (hash * hashingMultiplier) ^ CloseInfoFiscalMemorySerialNumber?.GetHashCode() ?? 0;
				
				hash = (hash * hashingMultiplier) ^ LocationTableName?.GetHashCode() ?? 0;
				hash = (hash * hashingMultiplier) ^ LocationZoneName?.GetHashCode() ?? 0;
				
				hash = (hash * hashingMultiplier) ^ CustomerCardId?.GetHashCode() ?? 0;
				hash = (hash * hashingMultiplier) ^ CustomerCRN?.GetHashCode() ?? 0;
				hash = (hash * hashingMultiplier) ^ CustomerName?.GetHashCode() ?? 0;
				hash = (hash * hashingMultiplier) ^ CustomerVatId?.GetHashCode() ?? 0;
				hash = (hash * hashingMultiplier) ^ CustomerTaxId?.GetHashCode() ?? 0;
				
				hash = (hash * hashingMultiplier) ^ EmployeeUserName?.GetHashCode() ?? 0;

				hash = (hash * hashingMultiplier) ^ ItemPluStockName?.GetHashCode() ?? 0;
				hash = (hash * hashingMultiplier) ^ ItemPluCode?.GetHashCode() ?? 0;
				
				return hash;
			}
		}

		/// <summary>
		/// Builds the filter for tickets that are closed and whose close info carries the report's
		/// number, fiscal memory serial number and fiscal name. A null report throws before any
		/// filter is built.
		/// </summary>
		public static TicketQueryFilter ByDailySalesReport(DailySalesReport dsr)
		{
			if (dsr == null) throw new ArgumentNullException("dsr");

			// IsClosed is get-only, so the nested initializer sets Value on the filter the
			// constructor already created rather than replacing it.
			var filter = new TicketQueryFilter
			{
				IsClosed = { Value = true }
			};

			// Each Equal call ties one close-info member to the report's value. For example, a
			// report numbered 12 keeps only tickets whose CloseInfo.DailySalesReportNumber is 12.
			filter.CloseInfoDailySalesReportNumber.Equal(dsr.Number);
			filter.CloseInfoFiscalMemorySerialNumber.Equal(dsr.FiscalMemorySerialNumber);
			filter.CloseInfoFiscalName.Equal(dsr.FiscalName);

			return filter;
		}
	}
}
