using System;
using System.Linq;
using CyroRex.Collections;
using CyroRex.Common;
using CyroRex.Common.Extensions;
using CyroRex.Data;
using CyroRex.Reflection;
using CyroRex.Validation;

namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// Represents modifiable ticket item PLU data.
    /// </summary>
    public sealed class TicketItemPluData : IDeepCloneable<TicketItemPluData>
    {
        /// <summary>
        /// Gets or sets name.
        /// </summary>
        public string? Name { get; set; }

        /// <summary>
        /// Gets or sets description.
        /// </summary>
        public string? Description { get; set; }

        /// <summary>
        /// Gets or sets a stock name.
        /// </summary>
        public string? StockName { get; set; }

        /// <summary>
        /// Gets or sets a code.
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// Gets or sets an article category label.
        /// </summary>
        public string? ArticleCategoryLabel { get; set; }

        /// <summary>
        /// Gets or sets a VAT info.
        /// </summary>
        public VatInfo VatInfo { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the discount is allowed.
        /// </summary>
        public bool IsDiscountAllowed { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the price is fixed.
        /// </summary>
        public bool IsPriceFixed { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the article is splittable.
        /// </summary>
        public bool IsSplittable { get; set; }

        /// <summary>
        /// Gets or sets order endpoint names.
        /// </summary>
        public TicketItemPluOrderEndpointNames? OrderEndpointNames { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the PLU type.
        /// </summary>
        public PluType Type { get; set; }

        /// <summary>
        /// Gets or sets a value indicating a tax free special regulation.
        /// </summary>
        public TaxFreeReason? SpecialRegulation { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether cashback is allowed.
        /// </summary>
        public bool IsCashbackAllowed { get; set; }

        /// <summary>
        /// Deeply clones current instance.
        /// </summary>
        /// <returns>Cloned instance.</returns>
        public TicketItemPluData DeepClone()
        {
            // Order endpoint names are copied into a new collection so the clone and the original
            // do not share one list.
            var articleOrderTargetLinks =
                OrderEndpointNames.IfNotNull(x => new TicketItemPluOrderEndpointNames(x.ToArray()));

            // VatInfo and SpecialRegulation are copied by reference, so this deep clone relies on
            // them not being changed in place.
            return new TicketItemPluData
            {
                Name = Name,
                Description = Description,
                StockName = StockName,
                Code = Code,
                ArticleCategoryLabel = ArticleCategoryLabel,
                VatInfo = VatInfo,
                IsDiscountAllowed = IsDiscountAllowed,
                IsPriceFixed = IsPriceFixed,
                IsSplittable = IsSplittable,
                OrderEndpointNames = articleOrderTargetLinks,
                Type = Type,
                SpecialRegulation = SpecialRegulation,
                IsCashbackAllowed = IsCashbackAllowed,
            };
        }

        /// <summary>
        /// Deeply clones current instance.
        /// </summary>
        /// <returns>Cloned instance.</returns>
        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }

        /// <summary>
        /// Creates a new instance of the <see cref="TicketItemPluData"/> class.
        /// </summary>
        /// <param name="plu">A <see cref="IPlu"/> implementation.</param>
        /// <param name="vat">A <see cref="IVatInfo"/> implementation.</param>
        /// <returns>New instance of a <see cref="TicketItemPluData"/> class.</returns>
        public static TicketItemPluData Create(IPlu plu, IVatInfo vat)
        {
            if (plu is null)
            {
                throw new ArgumentNullException(nameof(plu));
            }

            if (vat is null)
            {
                throw new ArgumentNullException(nameof(vat));
            }

            // A null endpoint list from the source stays null instead of becoming an empty
            // collection.
            var articleOrderTargetLinks = plu.OrderEndpointNames
                .IfNotNull(x => new TicketItemPluOrderEndpointNames(x));

            // The rate is read from the converted VatInfo, so the special regulation check below
            // uses the same value that gets stored.
            var vatInfo = VatInfo.Create(vat);

            // Without tax free there is no special regulation value.
            var specialRegulation =
                vatInfo.Rate != (VatRate)0m ? null : plu.SpecialRegulation;

            // The special regulation is kept only when the VAT rate is exactly zero; any taxed PLU
            // drops it to null even if the source sets one.
            var model = new TicketItemPluData
            {
                ArticleCategoryLabel = plu.ArticleCategoryLabel,
                Code = plu.Code,
                Description = plu.Description,
                OrderEndpointNames = articleOrderTargetLinks,
                Name = plu.Name,
                StockName = plu.StockName,
                VatInfo = vatInfo,
                IsDiscountAllowed = plu.IsDiscountAllowed,
                IsPriceFixed = plu.IsPriceFixed,
                IsSplittable = plu.IsSplittable,
                Type = plu.Type,
                SpecialRegulation = specialRegulation,
                IsCashbackAllowed = plu.IsCashbackAllowed,
            };

            return model;
        }
    }
}
