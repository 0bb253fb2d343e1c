/*
 * Wraps a TicketItemPluData record as a ticket line's PLU with value semantics. The record is set
 * once and never replaced, so most properties just read from it. A few values are derived from it:
 * HasOrderEndpoint, IsAnonymous and DisplayName. Instances are made either from an existing data
 * record or through Create from an IPlu and its VAT info. Two instances are equal when every
 * exposed field matches, with order endpoint names compared without regard to order. DeepClone and
 * GetData give callers a copy of the backing data or the data itself.
 */
using System;
using System.Linq;
using CyroRex.Collections.Extensions;
using CyroRex.Data;

namespace CyroRex.Portos.Core.Models
{
    public class TicketItemPlu : DomainObject, IDeepCloneable<TicketItemPlu>
    {
        /// <summary>
        /// Every property reads through this reference, and the constructor rejects null, so no
        /// property needs its own null check on the data.
        /// </summary>
        private readonly TicketItemPluData data;

        public TicketItemPlu(TicketItemPluData data)
        {
            this.data = data ?? throw new ArgumentNullException(nameof(data));
        }

        public string Name => data.Name;

        public string Description => data.Description;

        public string StockName => data.StockName;

        public int Code => data.Code;

        public string ArticleCategoryLabel => data.ArticleCategoryLabel;

        public VatInfo VatInfo => data.VatInfo;

        public bool IsDiscountAllowed => data.IsDiscountAllowed;

        public bool IsPriceFixed => data.IsPriceFixed;

        public bool IsSplittable => data.IsSplittable;

        public TicketItemPluOrderEndpointNames OrderEndpointNames => data.OrderEndpointNames;
        
        public PluType Type => data.Type;

        public TaxFreeReason? SpecialRegulation => data.SpecialRegulation; 

        public bool IsCashbackAllowed => data.IsCashbackAllowed;

        /// <summary>
        /// False both when no endpoint names are set and when the set has no entries.
        /// </summary>
        public bool HasOrderEndpoint => !OrderEndpointNames.IsNullOrEmpty();

        /// <summary>
        /// A PLU counts as anonymous when StockName is null or empty.
        /// </summary>
        public bool IsAnonymous => string.IsNullOrEmpty(StockName);

        /// <summary>
        /// Falls back to Name when Description is null, empty or whitespace; for example, a
        /// Description of "  " gives Name.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return string.IsNullOrWhiteSpace(Description) ?
                    Name : Description;
            }
        }

        /// <summary>
        /// Checks both arguments before TicketItemPluData.Create builds the record, so a null fails
        /// here with the parameter's name.
        /// </summary>
        public static TicketItemPlu Create(IPlu plu, IVatInfo vat)
        {
            if(plu == null)
            {
                throw new ArgumentNullException(nameof(plu));
            }

            if(vat == null)
            {
                throw new ArgumentNullException(nameof(vat));
            }

            return new TicketItemPlu(TicketItemPluData.Create(plu, vat));
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as TicketItemPlu);
        }
        
        /// <summary>
        /// Endpoint names are checked first and return early. Either both are null, or both have
        /// the same count and every name here appears in the other. The order of the names does not
        /// matter, so ["a","b"] matches ["b","a"]. After that, the scalar fields are compared one
        /// by one.
        /// </summary>
        public bool Equals(TicketItemPlu plu)
        {
            if (plu == null)
            {
                return false;
            }

            if (OrderEndpointNames == null && plu.OrderEndpointNames != null)
            {
                return false;
            }

            if (OrderEndpointNames != null && plu.OrderEndpointNames == null)
            {
                return false;
            }

            if (OrderEndpointNames != null && plu.OrderEndpointNames != null)
            {
                if (OrderEndpointNames.Count != plu.OrderEndpointNames.Count)
                {
                    return false;
                }
                
                if (!OrderEndpointNames.All(i => plu.OrderEndpointNames.Contains(i)))
                {
                    return false;
                }
            }
            
            return ArticleCategoryLabel == plu.ArticleCategoryLabel &&
                  Code == plu.Code &&
                  Description == plu.Description &&
                  Name == plu.Name &&
                  StockName == plu.StockName &&
                  IsDiscountAllowed == plu.IsDiscountAllowed &&
                  IsPriceFixed == plu.IsPriceFixed &&
                  IsSplittable == plu.IsSplittable &&
                  Type == plu.Type &&
                  SpecialRegulation == plu.SpecialRegulation &&
                  IsCashbackAllowed == plu.IsCashbackAllowed &&
                  VatInfo == plu.VatInfo;
        }

        /// <summary>
        /// Reference identity and null are settled here, so Equals(TicketItemPlu) is only reached
        /// with two non-null operands.
        /// </summary>
        public static bool operator ==(TicketItemPlu item1, TicketItemPlu item2)
        {
            if (ReferenceEquals(item1, item2))
            {
                return true;
            }

            if (item1 is null || item2 is null)
            {
                return false;
            }

            return item1.Equals(item2);
        }

        public static bool operator !=(TicketItemPlu item1, TicketItemPlu item2)
        {
            return !(item1 == item2);
        }

        /// <summary>
        /// Uses FNV-style mixing: each step XORs in a field's hash and multiplies by the FNV prime,
        /// and unchecked lets the multiplication wrap. OrderEndpointNames hashes its names in
        /// sorted order, so name order does not change the result here either.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked // Overflow is fine, just wrap
            {
                int hash = (int)2166136261 * 16777619;
                hash = ((hash ^ ArticleCategoryLabel?.GetHashCode()) ?? 0) * 16777619;
                hash = (hash ^ Code.GetHashCode()) * 16777619;
                hash = ((hash ^ Description?.GetHashCode()) ?? 0) * 16777619;
                hash = ((hash ^ Name?.GetHashCode()) ?? 0) * 16777619;
                hash = ((hash ^ OrderEndpointNames?.GetHashCode()) ?? 0) * 16777619;
                hash = ((hash ^ StockName?.GetHashCode()) ?? 0) * 16777619;
                hash = (hash ^ VatInfo.GetHashCode()) * 16777619;
                hash = (hash ^ IsDiscountAllowed.GetHashCode()) * 16777619;
                hash = (hash ^ IsPriceFixed.GetHashCode()) * 16777619;
                hash = (hash ^ IsSplittable.GetHashCode()) * 16777619;
                hash = (hash ^ Type.GetHashCode()) * 16777619;
                hash = ((hash ^ SpecialRegulation?.GetHashCode()) ?? 0) * 16777619;
                hash = (hash ^ IsCashbackAllowed.GetHashCode());
                return hash;
            }
        }

        /// <summary>
        /// The copy gets its own data record from data.DeepClone(), so the clone does not share the
        /// backing record with this instance.
        /// </summary>
        public TicketItemPlu DeepClone()
        {
            return new TicketItemPlu(data.DeepClone());
        }

        object IDeepCloneable.DeepClone() => DeepClone();

        /// <summary>
        /// For example, stock "S1", code 42 and name "Cola" give "S1,42: Cola".
        /// </summary>
        public override string ToString()
        {
            return $"{StockName},{Code}: {Name}";
        }

        /// <summary>
        /// Returns the live backing record, not a copy.
        /// </summary>
        internal TicketItemPluData GetData()
        {
            return data;
        }
    }
}
