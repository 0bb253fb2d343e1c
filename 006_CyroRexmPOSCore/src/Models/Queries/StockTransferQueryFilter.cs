/*
 * Describes every way a stock transfer can be filtered and gives the filter value equality. Three
 * custom filters are built with the supplied operation provider, or with a no-op provider when
 * none is given, and registered with AddFilter: a free-text search and two either-side item PLU
 * filters. The remaining filters come from the base class's GetFilterFor, either from a selector
 * expression over a transfer or from a dotted path into its items. Equals and GetHashCode both
 * walk all 25 filter properties in the same order, so a property added to one must be added to the
 * other.
 */
using System;
using System.Linq.Expressions;
using CyroRex.NData;
using CyroRex.NData.Providers;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class StockTransferQueryFilter : QueryFilter<StockTransfer>, IEquatable<StockTransferQueryFilter>
    {
        /// <summary>
        /// Creates a new instance of <see cref="StockTransferQueryFilter"/>.
        /// </summary>
        public StockTransferQueryFilter()
            : this(new NoOpQueryModelFilterOperationProvider())
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="StockTransferQueryFilter"/>.
        /// </summary>
        /// <param name="operationProvider">The provider for the filter fileter operations.</param>
        public StockTransferQueryFilter(IQueryModelFilterOperationProvider operationProvider) : base(operationProvider)
        {
            // Custom filters are constructed here rather than through GetFilterFor. Each must
            // therefore be passed to AddFilter, under the same name as its property, to be
            // registered with the base filter.
            Search = new StockTransferSearchQueryModelFilter(nameof(Search), operationProvider);
            AddFilter(nameof(Search), Search);

            // Matches when either the source or the destination PLU of any item has the given
            // stock name. ItemSourcePluStockName and ItemDestinationPluStockName below each look
            // at one side only.
            ItemSourceOrDestinationPluStockName = new StockTransferItemSourceOrDestinationPluStockNameQueryModelFilter(nameof(ItemSourceOrDestinationPluStockName), operationProvider);
            AddFilter(nameof(ItemSourceOrDestinationPluStockName), ItemSourceOrDestinationPluStockName);

            // Same either-side match as above, but on the integer PLU code.
            ItemSourceOrDestinationPluCode = new StockTransferItemSourceOrDestinationPluCodeQueryModelFilter(nameof(ItemSourceOrDestinationPluCode), operationProvider);
            AddFilter(nameof(ItemSourceOrDestinationPluCode), ItemSourceOrDestinationPluCode);

            // Member filters from here on are created by the base class from a property name and a
            // selector over the transfer.
            Id = GetFilterFor<string>(nameof(Id), m => m.Id);
            Type = GetFilterFor<StockTransferType>(nameof(Type), m => m.Type);
            // Selectors may navigate into related objects. CompanyCRN, PartnerCRN,
            // CreatedByUserName and ClosedByUserName read a property of a referenced company,
            // partner or user rather than of the transfer itself.
            CompanyCRN = GetFilterFor<string>(nameof(CompanyCRN), m => m.Company.CRN);
            PartnerCRN = GetFilterFor<string>(nameof(PartnerCRN), m => m.Partner.CRN);
            CreatedByUserName = GetFilterFor<string>(nameof(CreatedByUserName), m => m.CreatedBy.UserName);
            // ClosedAt, DueDate and DeliveryDate filter on DateTime? values, whereas DocumentDate
            // filters on a non-nullable DateTime.
            ClosedAt = GetFilterFor<DateTime?>(nameof(ClosedAt), m => m.ClosedAt);
            ClosedByUserName = GetFilterFor<string>(nameof(ClosedByUserName), m => m.ClosedBy.UserName);
            DueDate = GetFilterFor<DateTime?>(nameof(DueDate), m => m.DueDate);
            DocumentNumber = GetFilterFor<string>(nameof(DocumentNumber), m => m.DocumentNumber);
            DocumentDate = GetFilterFor<DateTime>(nameof(DocumentDate), m => m.DocumentDate);
            DeliveryDate = GetFilterFor<DateTime?>(nameof(DeliveryDate), m => m.DeliveryDate);
            VariableSymbol = GetFilterFor<string>(nameof(VariableSymbol), m => m.VariableSymbol);
            ConstantSymbol = GetFilterFor<string>(nameof(ConstantSymbol), m => m.ConstantSymbol);
            SpecificSymbol = GetFilterFor<string>(nameof(SpecificSymbol), m => m.SpecificSymbol);
            DeliveryType = GetFilterFor<StockTransferDeliveryType>(nameof(DeliveryType), m => m.DeliveryType);
            PaymentType = GetFilterFor<StockTransferPaymentType>(nameof(PaymentType), m => m.PaymentType);
            DiscountRate = GetFilterFor<decimal>(nameof(DiscountRate), m => m.DiscountRate);
            CurrencyLabel = GetFilterFor<string>(nameof(CurrencyLabel), m => m.CurrencyLabel);

            // Item-level filters use a dotted string path instead of a lambda because the path
            // runs through the Items collection rather than a single member. The compiler does not
            // check the path text, so it must match the model's property names exactly.
            ItemSourcePluStockName = GetFilterFor<string>(nameof(ItemSourcePluStockName), "Items.SourcePlu.StockName");
            // Code paths are filtered as int, matching the integer PLU code compared by the
            // either-side code operation.
            ItemSourcePluCode = GetFilterFor<int>(nameof(ItemSourcePluCode), "Items.SourcePlu.Code");

            // These are the destination-side counterparts of the two source-side filters above. To
            // match either side, use ItemSourceOrDestinationPluStockName or
            // ItemSourceOrDestinationPluCode instead.
            ItemDestinationPluStockName = GetFilterFor<string>(nameof(ItemDestinationPluStockName), "Items.DestinationPlu.StockName");
            ItemDestinationPluCode = GetFilterFor<int>(nameof(ItemDestinationPluCode), "Items.DestinationPlu.Code");
        }

        /// <summary>
        /// Free-text search on document number and note, typed as its concrete filter class rather
        /// than as a member filter interface.
        /// </summary>
        public StockTransferSearchQueryModelFilter Search { get; }
        public IQueryModelMemberFilter<StockTransfer, StockTransferType> Type { get; }
        public IQueryModelMemberFilter<StockTransfer, string> Id { get;  }
        public IQueryModelMemberFilter<StockTransfer, string> CompanyCRN { get;  }
        public IQueryModelMemberFilter<StockTransfer, string> PartnerCRN { get;  }
        public IQueryModelMemberFilter<StockTransfer, string> CreatedByUserName { get;  }
        public IQueryModelMemberFilter<StockTransfer, DateTime?> ClosedAt { get;  }
        public IQueryModelMemberFilter<StockTransfer, string> ClosedByUserName { get;  }
        public IQueryModelMemberFilter<StockTransfer, DateTime?> DueDate { get;  }
        public IQueryModelMemberFilter<StockTransfer, string> DocumentNumber { get;  }
        public IQueryModelMemberFilter<StockTransfer, DateTime> DocumentDate { get;  }
        public IQueryModelMemberFilter<StockTransfer, DateTime?> DeliveryDate { get;  }
        public IQueryModelMemberFilter<StockTransfer, string> VariableSymbol { get;  }
        public IQueryModelMemberFilter<StockTransfer, string> ConstantSymbol { get;  }
        public IQueryModelMemberFilter<StockTransfer, string> SpecificSymbol { get;  }
        public IQueryModelMemberFilter<StockTransfer, StockTransferDeliveryType> DeliveryType { get;  }
        public IQueryModelMemberFilter<StockTransfer, StockTransferPaymentType> PaymentType { get;  }
        public IQueryModelMemberFilter<StockTransfer, decimal> DiscountRate { get;  }
        public IQueryModelMemberFilter<StockTransfer, string> CurrencyLabel { get;  }
        public IQueryModelMemberFilter<StockTransfer, string> ItemSourcePluStockName { get;  }
        public IQueryModelMemberFilter<StockTransfer, int> ItemSourcePluCode { get;  }
        public IQueryModelMemberFilter<StockTransfer, string> ItemDestinationPluStockName { get;  }
        public IQueryModelMemberFilter<StockTransfer, int> ItemDestinationPluCode { get;  }

        /// <summary>
        /// The two either-side filters are exposed as their concrete classes. Like Search, they
        /// were registered by AddFilter in the constructor rather than created by GetFilterFor.
        /// </summary>
        public StockTransferItemSourceOrDestinationPluStockNameQueryModelFilter ItemSourceOrDestinationPluStockName { get; }
        public StockTransferItemSourceOrDestinationPluCodeQueryModelFilter ItemSourceOrDestinationPluCode { get; }


        /// <summary>
        /// The object overload and the QueryFilter&lt;StockTransfer&gt; overload both cast with as.
        /// Any object that is not a StockTransferQueryFilter reaches the typed overload as null and
        /// is unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as StockTransferQueryFilter);
        }

        public override bool Equals(QueryFilter<StockTransfer> other)
        {
            return Equals(other as StockTransferQueryFilter);
        }

        /// <summary>
        /// Null is never equal and the same instance always is; otherwise equality is decided
        /// member by member.
        /// </summary>
        public bool Equals(StockTransferQueryFilter other)
        {
            if (other is null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // Each of the 25 filter properties is compared with the static object.Equals, which
            // handles nulls on either side and otherwise defers to the member filter's own Equals.
            // The first mismatch ends the chain.
            return object.Equals(Search, other.Search) &&
                object.Equals(Type, other.Type) &&
                object.Equals(Id, other.Id) &&
                object.Equals(CompanyCRN, other.CompanyCRN) &&
                object.Equals(PartnerCRN, other.PartnerCRN) &&
                object.Equals(CreatedByUserName, other.CreatedByUserName) &&
                object.Equals(ClosedAt, other.ClosedAt) &&
                object.Equals(ClosedByUserName, other.ClosedByUserName) &&
                object.Equals(DueDate, other.DueDate) &&
                object.Equals(DocumentNumber, other.DocumentNumber) &&
                object.Equals(DocumentDate, other.DocumentDate) &&
                object.Equals(DeliveryDate, other.DeliveryDate) &&
                object.Equals(VariableSymbol, other.VariableSymbol) &&
                object.Equals(ConstantSymbol, other.ConstantSymbol) &&
                object.Equals(SpecificSymbol, other.SpecificSymbol) &&
                object.Equals(DeliveryType, other.DeliveryType) &&
                object.Equals(PaymentType, other.PaymentType) &&
                object.Equals(DiscountRate, other.DiscountRate) &&
                object.Equals(CurrencyLabel, other.CurrencyLabel) &&
                object.Equals(ItemSourcePluStockName, other.ItemSourcePluStockName) &&
                object.Equals(ItemSourcePluCode, other.ItemSourcePluCode) &&
                object.Equals(ItemDestinationPluStockName, other.ItemDestinationPluStockName) &&
                object.Equals(ItemDestinationPluCode, other.ItemDestinationPluCode) &&
                object.Equals(ItemSourceOrDestinationPluStockName, other.ItemSourceOrDestinationPluStockName) &&
                object.Equals(ItemSourceOrDestinationPluCode, other.ItemSourceOrDestinationPluCode);
        }

        /// <summary>
        /// Folds the hash of each of the same 25 properties, in the same order as Equals, into one
        /// value. Starting from a fixed seed, it multiplies the running hash by a fixed constant
        /// and xors in the next member's hash. Unchecked lets the multiplication wrap instead of
        /// throwing on overflow.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = unchecked((int)0x811C9DC5);
            unchecked
            {
                unchecked
                {
                    hashCode = (hashCode * 0x01000193 ^ Search?.GetHashCode()) ?? 0;
                    hashCode = (hashCode * 0x01000193 ^ Type?.GetHashCode()) ?? 0;
                    hashCode = (hashCode * 0x01000193 ^ Id?.GetHashCode()) ?? 0;
                    hashCode = (hashCode * 0x01000193 ^ CompanyCRN?.GetHashCode()) ?? 0;
                    hashCode = (hashCode * 0x01000193 ^ PartnerCRN?.GetHashCode()) ?? 0;
                    hashCode = (hashCode * 0x01000193 ^ CreatedByUserName?.GetHashCode()) ?? 0;
                    hashCode = (hashCode * 0x01000193 ^ ClosedAt?.GetHashCode()) ?? 0;
                    hashCode = (hashCode * 0x01000193 ^ ClosedByUserName?.GetHashCode()) ?? 0;
                    hashCode = (hashCode * 0x01000193 ^ DueDate?.GetHashCode()) ?? 0;
                    hashCode = (hashCode * 0x01000193 ^ DocumentNumber?.GetHashCode()) ?? 0;
                    hashCode = (hashCode * 0x01000193 ^ DocumentDate?.GetHashCode()) ?? 0;
                    hashCode = (hashCode * 0x01000193 ^ DeliveryDate?.GetHashCode()) ?? 0;
                    hashCode = (hashCode * 0x01000193 ^ VariableSymbol?.GetHashCode()) ?? 0;
                    hashCode = (hashCode * 0x01000193 ^ ConstantSymbol?.GetHashCode()) ?? 0;
                    hashCode = (hashCode * 0x01000193 ^ SpecificSymbol?.GetHashCode()) ?? 0;
                    hashCode = (hashCode * 0x01000193 ^ DeliveryType?.GetHashCode()) ?? 0;
                    hashCode = (hashCode * 0x01000193 ^ PaymentType?.GetHashCode()) ?? 0;
                    hashCode = (hashCode * 0x01000193 ^ DiscountRate?.GetHashCode()) ?? 0;
                    hashCode = (hashCode * 0x01000193 ^ CurrencyLabel?.GetHashCode()) ?? 0;
                    hashCode = (hashCode * 0x01000193 ^ ItemSourcePluStockName?.GetHashCode()) ?? 0;
                    hashCode = (hashCode * 0x01000193 ^ ItemSourcePluCode?.GetHashCode()) ?? 0;
                    hashCode = (hashCode * 0x01000193 ^ ItemDestinationPluStockName?.GetHashCode()) ?? 0;
                    hashCode = (hashCode * 0x01000193 ^ ItemDestinationPluCode?.GetHashCode()) ?? 0;
                    hashCode = (hashCode * 0x01000193 ^ ItemSourceOrDestinationPluStockName?.GetHashCode()) ?? 0;
                    hashCode = (hashCode * 0x01000193 ^ ItemSourceOrDestinationPluCode?.GetHashCode()) ?? 0;
                }
            }

            return hashCode;
        }
    }
}
