/*
 * Maps a ticket item's article data (PLU) between TicketItemPlu and a DTO through an intermediate
 * TicketItemPluData. The model-to-DTO path reads the model's data object and copies it field by
 * field. The DTO-to-model path builds a new data object and wraps it in a TicketItemPlu. Nested
 * VAT info and endpoint names are converted along both paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.mPOS.Core.Models;
using CyroRex.Common.Extensions;

namespace CyroRex.mPOS.Core.DTOs
{
    public sealed class TicketItemPluDto
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string StockName { get; set; }

        public int Code { get; set; }

        public string ArticleCategoryLabel { get; set; }

        public int? CourseNumber { get; set; }

        public VatInfoDto VatInfo { get; set; }

        public bool IsDiscountAllowed { get; set; }

        public bool IsPriceFixed { get; set; }

        public bool IsSplittable { get; set; }

        public List<string> OrderEndpointNames { get; set; }

        public PluType Type { get; set; }

        /// <summary>
        /// Throws for a null PLU, then delegates to the data-based overload with the PLU's data
        /// object.
        /// </summary>
        public static TicketItemPluDto Create(TicketItemPlu plu)
        {
            if (plu == null)
            {
                throw new ArgumentNullException(nameof(plu));
            }

            return Create(plu.GetData());
        }

        /// <summary>
        /// Wraps freshly built data, so the model gets no reference to this DTO.
        /// </summary>
        public TicketItemPlu ToModel()
        {
            return new TicketItemPlu(CreateTicketItemPluData(this));
        }

        /// <summary>
        /// Shared by ToModel and throws for a null DTO. A null endpoint-name list is handled
        /// through IfNotNull, and a null VatInfo becomes a default VatInfo instead of null.
        /// </summary>
        internal static TicketItemPluData CreateTicketItemPluData(TicketItemPluDto dto)
        {
            if (dto == null)
            {
                throw new ArgumentNullException(nameof(dto));
            }

            var ticketItemPluOrderEndpointNames = dto.OrderEndpointNames.IfNotNull(x => new TicketItemPluOrderEndpointNames(x));
            var articleVatInfo = dto.VatInfo?.ToModel() ?? new VatInfo();

            return new TicketItemPluData()
            {
                Name = dto.Name,
                Description = dto.Description,
                StockName = dto.StockName,
                Code = dto.Code,
                ArticleCategoryLabel = dto.ArticleCategoryLabel,
                CourseNumber = dto.CourseNumber,
                VatInfo = articleVatInfo,
                IsDiscountAllowed = dto.IsDiscountAllowed,
                IsPriceFixed = dto.IsPriceFixed,
                IsSplittable = dto.IsSplittable,
                OrderEndpointNames = ticketItemPluOrderEndpointNames,
                Type = dto.Type,
            };
        }


        /// <summary>
        /// Throws for null data. VatInfo is converted without a null check, while the endpoint
        /// names are copied into a new list, or stay null when absent.
        /// </summary>
        internal static TicketItemPluDto Create(TicketItemPluData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            var articleVatInfo = VatInfoDto.Create(data.VatInfo);
            var orderEndpointNames = data.OrderEndpointNames?.ToList();

            return new TicketItemPluDto()
            {
                Name = data.Name,
                Description = data.Description,
                StockName = data.StockName,
                Code = data.Code,
                ArticleCategoryLabel = data.ArticleCategoryLabel,
                CourseNumber = data.CourseNumber,
                VatInfo = articleVatInfo,
                IsDiscountAllowed = data.IsDiscountAllowed,
                IsPriceFixed = data.IsPriceFixed,
                IsSplittable = data.IsSplittable,
                OrderEndpointNames = orderEndpointNames,
                Type = data.Type,
            };
        }
    }
}
