/*
 * Converts a ticket item's PLU snapshot between model and transfer shape. It covers the names and
 * code, category label, VAT info, the discount, fixed-price and split flags, order endpoint names,
 * PLU type, tax-free reason and cashback flag. Both directions pass through TicketItemPluData:
 * ToModel builds that data with CreateTicketItemPluData and gives it to the TicketItemPlu
 * constructor. The public Create gets data from plu.GetData() and hands it to the internal Create
 * overload, where the field-by-field copy back happens.
 */
using CyroRex.Common.Extensions;
using CyroRex.Portos.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Portos.Core.DTOs
{
    public sealed class TicketItemPluDto
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string StockName { get; set; }

        public int Code { get; set; }


        public string ArticleCategoryLabel { get; set; }


        public VatInfoDto VatInfo { get; set; }


        public bool IsDiscountAllowed { get; set; }

        public bool IsPriceFixed { get; set; }

        public bool IsSplittable { get; set; }

        /// <summary>
        /// A null list stays null in both directions. Inbound it is wrapped in
        /// TicketItemPluOrderEndpointNames; outbound it is copied with ToList.
        /// </summary>
        public List<string> OrderEndpointNames { get; set; }

        public PluType Type { get; set; }

        /// <summary>
        /// Null means no tax-free reason, and the value is copied unchanged both ways.
        /// </summary>
        public TaxFreeReason? SpecialRegulation { get; set; }

        public bool IsCashbackAllowed { get; set; }


        public static TicketItemPluDto Create(TicketItemPlu plu)
        {
            if (plu is null)
            {
                throw new ArgumentNullException(nameof(plu));
            }

            TicketItemPluData data = plu.GetData();
            // Delegates to the internal overload that takes TicketItemPluData.
            return Create(data);
        }

        public TicketItemPlu ToModel()
        {
            TicketItemPluData data = CreateTicketItemPluData(this);
            return new TicketItemPlu(
                data);
        }


        /// <summary>
        /// Throws for a null DTO; ToModel always passes its own instance.
        /// </summary>
        internal static TicketItemPluData CreateTicketItemPluData(TicketItemPluDto dto)
        {
            if (dto is null)
            {
                throw new ArgumentNullException(nameof(dto));
            }

            // IfNotNull leaves the endpoint names null when the list is missing.
            TicketItemPluOrderEndpointNames orderEndpointNames = dto.OrderEndpointNames.IfNotNull<List<string>, TicketItemPluOrderEndpointNames>(x => new TicketItemPluOrderEndpointNames(x));
            // Missing VAT info falls back to the default value of VatInfo.
            VatInfo vatInfo = dto.VatInfo?.ToModel() ?? default;

            return new TicketItemPluData
            {
                Name = dto.Name,
                Description = dto.Description,
                StockName = dto.StockName,
                Code = dto.Code,

                ArticleCategoryLabel = dto.ArticleCategoryLabel,

                VatInfo = vatInfo,

                IsDiscountAllowed = dto.IsDiscountAllowed,
                IsPriceFixed = dto.IsPriceFixed,
                IsSplittable = dto.IsSplittable,

                OrderEndpointNames = orderEndpointNames,

                Type = dto.Type,
                SpecialRegulation = dto.SpecialRegulation,
                IsCashbackAllowed = dto.IsCashbackAllowed
            };
        }

        internal static TicketItemPluDto Create(TicketItemPluData data)
        {
            if (data is null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            // VAT info always goes through VatInfoDto.Create, with no null branch like the one for
            // endpoint names.
            VatInfoDto vatInfo = VatInfoDto.Create(data.VatInfo);

            // ToList builds a new list, so the DTO does not share the model's collection.
            List<string> orderEndpointNames = data.OrderEndpointNames?.ToList();

            return new TicketItemPluDto
            {
                Name = data.Name,

                Description = data.Description,
                StockName = data.StockName,

                Code = data.Code,

                ArticleCategoryLabel = data.ArticleCategoryLabel,

                VatInfo = vatInfo,

                IsDiscountAllowed = data.IsDiscountAllowed,
                IsPriceFixed = data.IsPriceFixed,
                IsSplittable = data.IsSplittable,

                OrderEndpointNames = orderEndpointNames,

                Type = data.Type,
                SpecialRegulation = data.SpecialRegulation,
                IsCashbackAllowed = data.IsCashbackAllowed
            };
        }
    }
}
