using System;
using System.Linq;
using CyroRex.Collections.Extensions;
using CyroRex.Common.Extensions;
using CyroRex.Data;
using CyroRex.Validation;

namespace CyroRex.mPOS.Core.Models
{
    /// <summary>
    /// Represents data of <see cref="TicketItemPlu"/>
    /// </summary>
    public sealed class TicketItemPluData
        : IDeepCloneable<TicketItemPluData>
    {
        /// <summary>
        /// Gets or sets <see cref="Plu.Name"/> property value.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets <see cref="Plu.Description"/> property value.
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Gets or sets <see cref="Plu.StockName"/> property value.
        /// </summary>
        public string StockName { get; set; }
        /// <summary>
        /// Gets or sets <see cref="Plu.Code"/> property value.
        /// </summary>
        public int Code { get; set; }
        /// <summary>
        /// Gets or sets <see cref="Plu.ArticleCategoryLabel"/> property value.
        /// </summary>
        public string ArticleCategoryLabel { get; set; }
        /// <summary>
        /// Gets or sets <see cref="Plu.CourseNumber"/> property value.
        /// </summary>
        public int? CourseNumber { get; set; }
        /// <summary>
        /// Gets or sets VAT information applied to the item.
        /// </summary>
        public VatInfo VatInfo { get; set; }
        /// <summary>
        /// Gets or sets <see cref="Plu.IsDiscountAllowed"/> property value.
        /// </summary>
        public bool IsDiscountAllowed { get; set; }
        /// <summary>
        /// Gets or sets <see cref="Plu.IsPriceFixed"/> property value.
        /// </summary>
        public bool IsPriceFixed { get; set; }
        /// <summary>
        /// Gets or sets <see cref="Plu.IsSplittable"/> property value.
        /// </summary>
        public bool IsSplittable { get; set; }
        /// <summary>
        /// Gets or sets <see cref="Plu.OrderEndpointNames"/> property value.
        /// </summary>
        public TicketItemPluOrderEndpointNames OrderEndpointNames { get; set; }
        /// <summary>
        /// Gets or sets <see cref="Plu.Type"/> property value.
        /// </summary>
        public PluType Type { get; set; }

        public TicketItemPluData DeepClone ()
        {
            return new TicketItemPluData
            {
                Name = Name,
                Description = Description,
                StockName = StockName,
                Code = Code,
                ArticleCategoryLabel = ArticleCategoryLabel,
                CourseNumber = CourseNumber,
                VatInfo = VatInfo,
                IsDiscountAllowed = IsDiscountAllowed,
                IsPriceFixed = IsPriceFixed,
                IsSplittable = IsSplittable,
                OrderEndpointNames = OrderEndpointNames.IfNotNull( x => new TicketItemPluOrderEndpointNames (x.ToArray()) ),
                Type = Type
            };
        }

        object IDeepCloneable.DeepClone ()
        {
            return DeepClone();
        }

        /// <summary>
        /// Creates <see cref="TicketItemPluData" /> from given <see cref="Plu"/> and <paramref name="vat" />.
        /// </summary>
        /// <param name="plu">Plu from which all <see cref="TicketItemPluData" /> properties are filled except <see cref="Plu.Vat" /> which is <paramref name="vat"/>.</param>
        /// <param name="vat">Vat to apply for <see cref="TicketItemPluData" /></param>
        public static TicketItemPluData Create ( Plu plu, IVatInfo vat )
        {
            if( plu == null )
            {
                throw new ArgumentNullException( nameof( plu ) );
            }

            if( vat == null )
            {
                throw new ArgumentNullException( nameof( vat ) );
            }

            // Order endpoint names are copied into a new collection so the snapshot does not share
            // the PLU's list.
            var orderEndpointNames = plu.OrderEndpointNames.IfNotNull ( x => new TicketItemPluOrderEndpointNames ( x.ToArray() ) );

            return new TicketItemPluData
            {
                ArticleCategoryLabel = plu.ArticleCategoryLabel,
                CourseNumber = plu.CourseNumber,
                Code = plu.Code,
                Description = plu.Description,
                OrderEndpointNames = orderEndpointNames,
                Name = plu.Name,
                StockName = plu.StockName,
                VatInfo = VatInfo.Create(vat),
                IsDiscountAllowed = plu.IsDiscountAllowed,
                IsPriceFixed = plu.IsPriceFixed,
                IsSplittable = plu.IsSplittable,
                Type = plu.Type
            };
        }

        /// <summary>
        /// Creates <see cref="TicketItemPluData" /> from given <see cref="Plu"/> and <paramref name="vat" />.
        /// </summary>
        /// <param name="plu">Plu from which all <see cref="TicketItemPluData" /> properties are filled except <see cref="Plu.Vat" /> which is <paramref name="vat"/>.</param>
        /// <param name="vat">Vat to apply for <see cref="TicketItemPluData" /></param>
        public static TicketItemPluData Create ( Plu plu, Vat vat )
            => Create( plu, ( IVatInfo ) vat );
    }

    /// <summary>
    /// Read-only snapshot of the product data taken when the item was added, independent of later
    /// product edits.
    /// </summary>
    public class TicketItemPlu
        : DomainObject
        , IDeepCloneable<TicketItemPlu>
    {
        private readonly TicketItemPluData data;

        public TicketItemPlu (TicketItemPluData data)
        {
            this.data = data ?? throw new ArgumentNullException(nameof(data));
        }

        public string Name => data.Name;
        public string Description => data.Description;
        public string StockName => data.StockName;
        public int Code => data.Code;
        public string ArticleCategoryLabel => data.ArticleCategoryLabel;
        public int? CourseNumber => data.CourseNumber;
        public VatInfo VatInfo => data.VatInfo;
        public bool IsDiscountAllowed => data.IsDiscountAllowed;
        public bool IsPriceFixed => data.IsPriceFixed;
        public bool IsSplittable => data.IsSplittable;
        public TicketItemPluOrderEndpointNames OrderEndpointNames => data.OrderEndpointNames;
        public PluType Type => data.Type;

        /// <summary>
        /// True only when endpoint names exist and the collection is not empty.
        /// </summary>
        public bool HasOrderEndpoint => !OrderEndpointNames.IsNullOrEmpty();
        /// <summary>
        /// A PLU without a stock name is treated as anonymous.
        /// </summary>
        public bool IsAnonymous => string.IsNullOrEmpty( StockName );

        /// <summary>
        /// Creates <see cref="TicketItemPlu"/> from given <paramref name="plu" />.
        /// Plu is initialized with data, but is detached from any model.
        /// </summary>
        /// <param name="plu">Plu from which all <see cref="TicketItemPlu" /> properties are filled except <see cref="Plu.Vat" /> which is <paramref name="vat"/>.</param>
        /// <param name="vat">Vat to apply for <see cref="TicketItemPlu" /></param>
        public static TicketItemPlu Create ( Plu plu, Vat vat )
            => Create( plu, ( IVatInfo )vat );

        /// <summary>
        /// Creates <see cref="TicketItemPlu"/> from given <paramref name="plu" />.
        /// Plu is initialized with data, but is detached from any model.
        /// </summary>
        /// <param name="plu">Plu from which all <see cref="TicketItemPlu" /> properties are filled except <see cref="Plu.Vat" /> which is <paramref name="vat"/>.</param>
        /// <param name="vat">Vat to apply for <see cref="TicketItemPlu" /></param>
        public static TicketItemPlu Create ( Plu plu, IVatInfo vat )
        {
            if( plu == null )
            {
                throw new ArgumentNullException( nameof( plu ) );
            }

            if( vat == null )
            {
                throw new ArgumentNullException( nameof( vat ) );
            }

            return new TicketItemPlu( TicketItemPluData.Create( plu, vat ) );
        }

        public override bool Equals (object obj)
        {
            return Equals( obj as TicketItemPlu );
        }

        /// <summary>
        /// Endpoint names are compared as sets: counts must match and every name must be contained
        /// in the other list, so order is ignored.
        /// </summary>
        public bool Equals (TicketItemPlu plu)
        {
            if( plu == null )
            {
                return false;
            }

            if( OrderEndpointNames == null && plu.OrderEndpointNames != null
                || OrderEndpointNames != null && plu.OrderEndpointNames == null )
            {
                return false;
            }

            if( OrderEndpointNames != null && plu.OrderEndpointNames != null )
            {
                if( OrderEndpointNames.Count != plu.OrderEndpointNames.Count )
                {
                    return false;
                }

                if( !OrderEndpointNames.All( i => plu.OrderEndpointNames.Contains( i ) ) )
                {
                    return false;
                }
            }

            return ArticleCategoryLabel == plu.ArticleCategoryLabel
                    && CourseNumber == plu.CourseNumber
                    && Code == plu.Code
                    && Description == plu.Description
                    && Name == plu.Name
                    && StockName == plu.StockName
                    && object.Equals( VatInfo, plu.VatInfo )
                    && IsDiscountAllowed == plu.IsDiscountAllowed
                    && IsPriceFixed == plu.IsPriceFixed
                    && IsSplittable == plu.IsSplittable
                    && Type == plu.Type;
        }

        public static bool operator == (TicketItemPlu item1, TicketItemPlu item2)
        {
            if( ReferenceEquals( item1, item2 ) )
            {
                return true;
            }

            if( ( object )item1 == null || ( object )item2 == null )
            {
                return false;
            }

            return item1.Equals( item2 );
        }

        public static bool operator != (TicketItemPlu item1, TicketItemPlu item2)
        {
            return !( item1 == item2 );
        }

        public override int GetHashCode ()
        {
            // Overflow is fine, just wrap
            unchecked
            {
                int hash = ( int )2166136261;

                hash = hash * 16777619 ^ ArticleCategoryLabel?.GetHashCode() ?? 0;
                hash = hash * 16777619 ^ CourseNumber?.GetHashCode() ?? 0;
                hash = hash * 16777619 ^ Code.GetHashCode();
                hash = hash * 16777619 ^ Description?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ Name?.GetHashCode() ?? 0;
                // Hashes the collection object itself, so two PLUs equal by set comparison can get
                // different hashes.
                hash = (hash * 16777619) ^ OrderEndpointNames?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ StockName?.GetHashCode() ?? 0;
                // VatInfo is not null-checked here, unlike in Equals.
                hash = (hash * 16777619) ^ VatInfo.GetHashCode();
                hash = (hash * 16777619) ^ IsDiscountAllowed.GetHashCode();
                hash = (hash * 16777619) ^ IsPriceFixed.GetHashCode();
                hash = (hash * 16777619) ^ IsSplittable.GetHashCode();
                hash = (hash * 16777619) ^ Type.GetHashCode();

                return hash;
            }
        }

        /// <summary>
        /// Clones the data, including a new endpoint-name collection, so the copy shares no mutable
        /// list with this instance.
        /// </summary>
        public TicketItemPlu DeepClone()
        {
            return new TicketItemPlu(data.DeepClone());
        }

        object IDeepCloneable.DeepClone ()
        {
            return DeepClone();
        }

        public override string ToString()
        {
            return $"{StockName},{Code}: {Name}";
        }

        // Created for testing purposes only.
        internal TicketItemPluData GetData()
        {
            return data;
        }
    }
}
