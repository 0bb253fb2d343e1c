/*
 * Builds a filter over Ticket records. The constructor creates one member filter per queryable
 * ticket field and exposes each as a get-only property. Six of them are custom filter types
 * registered through AddFilter, and the other twenty-one come from GetFilterFor. Callers narrow a
 * query by setting values or calling Equal on those properties, as ByDailySalesReport does for the
 * closed tickets of one report. Equality and hashing both walk the same twenty-seven member
 * filters, so two filters configured alike compare and hash alike whenever their member filters
 * do.
 */
using System;
using System.Linq.Expressions;
using CyroRex.NData;
using CyroRex.NData.Extensions;
using CyroRex.NData.Providers;

namespace CyroRex.Portos.Core.Models.Queries
{
    /// <summary>
    /// Represents a query filter for <see cref="Ticket"/>.
    /// </summary>
    public class TicketQueryFilter : QueryFilter<Ticket>, IEquatable<TicketQueryFilter>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TicketQueryFilter"/> class.
        /// </summary>
        public TicketQueryFilter() : this(new NoOpQueryModelFilterOperationProvider())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TicketQueryFilter"/> class.
        /// </summary> 
        public TicketQueryFilter(IQueryModelFilterOperationProvider operationProvider) : base(operationProvider)
        {
            // Each custom filter gets the same operation provider that was given to the base. It
            // is then registered under its property name. Because nameof supplies the name for
            // both the filter and AddFilter, renaming a property also changes the key it is stored
            // under.
            DeviceName = new TicketDeviceNameQueryModelFilter(nameof(DeviceName), operationProvider);
            AddFilter(nameof(DeviceName), DeviceName);

            IsClosed = new TicketIsClosedQueryModelFilter(nameof(IsClosed), operationProvider);
            AddFilter(nameof(IsClosed), IsClosed);

            HasCustomer = new TicketHasCustomerQueryModelFilter(nameof(HasCustomer), operationProvider);
            AddFilter(nameof(HasCustomer), HasCustomer);

            HasNegativeItem = new TicketHasNegativeItemQueryModelFilter(nameof(HasNegativeItem), operationProvider);
            AddFilter(nameof(HasNegativeItem), HasNegativeItem);

            HasReturnedItem = new TicketHasReturnedItemQueryModelFilter(nameof(HasReturnedItem), operationProvider);
            AddFilter(nameof(HasReturnedItem), HasReturnedItem);

            HasDiscount = new TicketHasDiscountQueryModelFilter(nameof(HasDiscount), operationProvider);
            AddFilter(nameof(HasDiscount), HasDiscount);

            // The remaining members come from GetFilterFor, given a name and a selector. Selectors
            // may reach into nested members such as CloseInfo, Location.Value, Customer and
            // Employee.
            Id = GetFilterFor<string>(nameof(Id), x => x.Id);
            ExternalId = GetFilterFor<string>(nameof(ExternalId), x => x.ExternalId);
            Name = GetFilterFor<string>(nameof(Name), x => x.Name);
            PurchaseType = GetFilterFor<PurchaseType>(nameof(PurchaseType), x => x.PurchaseType);
            Type = GetFilterFor<TicketType>(nameof(Type), x => x.Type);
            OriginDeviceName = GetFilterFor<string>(nameof(OriginDeviceName), x => x.OriginDeviceName);
            CurrencyLabel = GetFilterFor<string>(nameof(CurrencyLabel), x => x.CurrencyLabel);
            DiscountRate = GetFilterFor<DiscountRate>(nameof(DiscountRate), x => x.DiscountRate);
            OpenDate = GetFilterFor<DateTime>(nameof(OpenDate), x => x.OpenDate);
            CloseDate = GetFilterFor<DateTime?>(nameof(CloseDate), x => x.CloseDate);
            CloseInfoDeviceName = GetFilterFor<string>(nameof(CloseInfoDeviceName), x => x.CloseInfo.DeviceName);
            CloseInfoFiscalName = GetFilterFor<string>(nameof(CloseInfoFiscalName), x => x.CloseInfo.FiscalName);
            CloseInfoNumber = GetFilterFor<uint>(nameof(CloseInfoNumber), x => x.CloseInfo.Number);
            CloseInfoDailySalesReportNumber = GetFilterFor<uint>(nameof(CloseInfoDailySalesReportNumber), x => x.CloseInfo.DailySalesReportNumber);
            CloseInfoFiscalMemorySerialNumber = GetFilterFor<string>(nameof(CloseInfoFiscalMemorySerialNumber), x => x.CloseInfo.FiscalMemorySerialNumber);
            LocationTableName = GetFilterFor<string>(nameof(LocationTableName), x => x.Location.Value.TableName);
            LocationZoneName = GetFilterFor<string>(nameof(LocationZoneName), x => x.Location.Value.ZoneName);
            CustomerCardSerialNumber = GetFilterFor<string>(nameof(CustomerCardSerialNumber), x => x.Customer.CardSerialNumber);
            EmployeeUserName = GetFilterFor<string>(nameof(EmployeeUserName), x => x.Employee.UserName);
            // These two item members are given as dotted path strings instead of lambdas, so the
            // compiler does not check them when a member they name is renamed or removed.
            ItemPluCode = GetFilterFor<int>(nameof(ItemPluCode), "Items.Plu.Code");
            ItemPluStockName = GetFilterFor<string>(nameof(ItemPluStockName), "Items.Plu.StockName");
        }

        /// <summary>
        /// Every filter property is get-only and assigned once in the constructor. Callers change a
        /// filter's settings through the object it returns and never replace the object itself.
        /// </summary>
        public TicketIsClosedQueryModelFilter IsClosed { get; }

        public TicketHasCustomerQueryModelFilter HasCustomer { get; }

        public TicketHasNegativeItemQueryModelFilter HasNegativeItem { get; }

        public TicketHasReturnedItemQueryModelFilter HasReturnedItem { get; }

        public TicketHasDiscountQueryModelFilter HasDiscount { get; }

        public IQueryModelMemberFilter<Ticket, string> Id { get; }

        public IQueryModelMemberFilter<Ticket, string> ExternalId { get; }
        
        public IQueryModelMemberFilter<Ticket, string> Name { get; }

        public IQueryModelMemberFilter<Ticket, PurchaseType> PurchaseType { get; }
        
        public IQueryModelMemberFilter<Ticket, TicketType> Type { get; }

        public IQueryModelMemberFilter<Ticket, string> OriginDeviceName { get; }

        public IQueryModelMemberFilter<Ticket, string> CurrencyLabel { get; }

        public IQueryModelMemberFilter<Ticket, DiscountRate> DiscountRate { get; }

        public TicketDeviceNameQueryModelFilter DeviceName { get; }
        
        public IQueryModelMemberFilter<Ticket, DateTime> OpenDate { get; }
        
        public IQueryModelMemberFilter<Ticket, DateTime?> CloseDate { get; }

        public IQueryModelMemberFilter<Ticket, string> CloseInfoDeviceName { get; }
        
        public IQueryModelMemberFilter<Ticket, string> CloseInfoFiscalName { get; }
        
        public IQueryModelMemberFilter<Ticket, uint> CloseInfoNumber { get; }
        
        public IQueryModelMemberFilter<Ticket, uint> CloseInfoDailySalesReportNumber { get; }
        
        public IQueryModelMemberFilter<Ticket, string> CloseInfoFiscalMemorySerialNumber { get; }
        
        public IQueryModelMemberFilter<Ticket, string> LocationTableName { get; }

        public IQueryModelMemberFilter<Ticket, string> LocationZoneName { get; }

        public IQueryModelMemberFilter<Ticket, string> CustomerCardSerialNumber { get; }
       
        public IQueryModelMemberFilter<Ticket, string> EmployeeUserName { get; }

        public IQueryModelMemberFilter<Ticket, string> ItemPluStockName { get; }

        public IQueryModelMemberFilter<Ticket, int> ItemPluCode { get; }

        /// <summary>
        /// The cast with as yields null for any object that is not a TicketQueryFilter, so such
        /// objects, and null itself, compare unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as TicketQueryFilter);
        }

        /// <summary>
        /// Routes base-typed comparisons to the typed overload, so comparing against a filter for
        /// tickets of another filter class gives false.
        /// </summary>
        public override bool Equals(QueryFilter<Ticket> other)
        {
            return Equals(other as TicketQueryFilter);
        }

        public bool Equals(TicketQueryFilter other)
        {
            // A null argument is never equal, even though the instance comparison below would also
            // treat it so.
            if (other is null)
            {
                return false;
            }

            // Same-instance shortcut, which skips the twenty-seven member comparisons.
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Members are compared with static object.Equals, which treats two nulls or the same
            // instance as equal and otherwise defers to the member filter's own Equals. This list
            // matches the one hashed in GetHashCode. A member added to one list must also go into
            // the other, or equal filters could hash differently.
            return Equals(Id, other.Id)
                && Equals(ExternalId, other.ExternalId)
                && Equals(IsClosed, other.IsClosed)
                && Equals(HasCustomer, other.HasCustomer)
                && Equals(HasNegativeItem, other.HasNegativeItem)
                && Equals(HasReturnedItem, other.HasReturnedItem)
                && Equals(HasDiscount, other.HasDiscount)
                && Equals(Name, other.Name)
                && Equals(PurchaseType, other.PurchaseType)
                && Equals(Type, other.Type)
                && Equals(OriginDeviceName, other.OriginDeviceName)
                && Equals(CurrencyLabel, other.CurrencyLabel)
                && Equals(DiscountRate, other.DiscountRate)
                && Equals(DeviceName, other.DeviceName)
                && Equals(OpenDate, other.OpenDate)
                && Equals(CloseDate, other.CloseDate)
                && Equals(CloseInfoDeviceName, other.CloseInfoDeviceName)
                && Equals(CloseInfoFiscalName, other.CloseInfoFiscalName)
                && Equals(CloseInfoNumber, other.CloseInfoNumber)
                && Equals(CloseInfoDailySalesReportNumber, other.CloseInfoDailySalesReportNumber)
                && Equals(CloseInfoFiscalMemorySerialNumber, other.CloseInfoFiscalMemorySerialNumber)
                && Equals(LocationTableName, other.LocationTableName)
                && Equals(LocationZoneName, other.LocationZoneName)
                && Equals(CustomerCardSerialNumber, other.CustomerCardSerialNumber)
                && Equals(EmployeeUserName, other.EmployeeUserName)
                && Equals(ItemPluStockName, other.ItemPluStockName)
                && Equals(ItemPluCode, other.ItemPluCode);
        }

        public override int GetHashCode()
        {
            // System.HashCode mixes the members in order, each through its default equality
            // comparer. The result therefore rests on each member filter's GetHashCode and, since
            // HashCode is seeded per process, it should not be stored or compared across
            // processes.
            var hashCode = new HashCode();
            hashCode.Add(Id);
            hashCode.Add(ExternalId);
            hashCode.Add(IsClosed);
            hashCode.Add(HasCustomer);
            hashCode.Add(HasNegativeItem);
            hashCode.Add(HasReturnedItem);
            hashCode.Add(HasDiscount);
            hashCode.Add(Name);
            hashCode.Add(PurchaseType);
            hashCode.Add(Type);
            hashCode.Add(OriginDeviceName);
            hashCode.Add(CurrencyLabel);
            hashCode.Add(DiscountRate);
            hashCode.Add(DeviceName);
            hashCode.Add(OpenDate);
            hashCode.Add(CloseDate);
            hashCode.Add(CloseInfoDeviceName);
            hashCode.Add(CloseInfoFiscalName);
            hashCode.Add(CloseInfoNumber);
            hashCode.Add(CloseInfoDailySalesReportNumber);
            hashCode.Add(CloseInfoFiscalMemorySerialNumber);
            hashCode.Add(LocationTableName);
            hashCode.Add(LocationZoneName);
            hashCode.Add(CustomerCardSerialNumber);
            hashCode.Add(EmployeeUserName);
            hashCode.Add(ItemPluStockName);
            hashCode.Add(ItemPluCode);
            return hashCode.ToHashCode();
        }

        /// <summary>
        /// Builds a filter for tickets closed under one daily sales report. A null report throws
        /// ArgumentNullException before any filter is created.
        /// </summary>
        public static TicketQueryFilter ByDailySalesReport(DailySalesReport dsr)
        {
            if (dsr is null)
            {
                throw new ArgumentNullException(nameof(dsr));
            }

            // The nested initializer sets Value on the IsClosed instance the constructor already
            // created and registered. Because the property is get-only, no new filter replaces the
            // registered one.
            var filter = new TicketQueryFilter
            {
                IsClosed = { Value = true }
            };

            // Three close-info members are set to match the report. For example, a report with
            // Number 42 sets CloseInfoDailySalesReportNumber to Equal 42, alongside the report's
            // fiscal memory serial number and fiscal name.
            filter.CloseInfoDailySalesReportNumber.Equal(dsr.Number);
            filter.CloseInfoFiscalMemorySerialNumber.Equal(dsr.FiscalMemorySerialNumber);
            filter.CloseInfoFiscalName.Equal(dsr.FiscalName);

            // The same instance that was configured above is returned;
            // TicketQuery.ByDailySalesReport wraps it as its Filter.
            return filter;
        }
    }
}
