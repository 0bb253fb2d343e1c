/*
 * Maps a StockTaking, with its creator, optional closer, currency label and items, to and from a
 * DTO. ToModel converts the nested user and item DTOs through their own ToModel calls or list
 * extensions, and Create builds them with the matching factory methods. Both directions end by
 * applying SetVersionFrom to the new object.
 */
namespace CyroRex.Portos.Core.DTOs
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using CyroRex.Common.Extensions;
    using CyroRex.Portos.Core.DTOs.Extensions;
    using CyroRex.Portos.Core.Models;

    public class StockTakingDto : VersionableObjectDto
    {
        [Key]
        public string? Id { get; set; }

        public DateTime CreatedAt { get; set; }

        public DateTime? ClosedAt { get; set; }

        public UserInfoDto? CreatedBy { get; set; }

        public UserInfoDto? ClosedBy { get; set; }

        public string? CurrencyLabel { get; set; }

        public List<StockTakingItemDto>? Items { get; set; }

        /// <summary>
        /// CreatedBy and CurrencyLabel must be set. The null-forgiving operator performs no check,
        /// so a null CreatedBy throws NullReferenceException here and a null CurrencyLabel is
        /// passed on as is. A null Items list becomes an empty StockTakingItems instead of failing.
        /// </summary>
        public StockTaking ToModel()
        {
            var createdBy = CreatedBy!.ToModel();
            var closedBy = ClosedBy?.ToModel();
            var currencyLabel = CurrencyLabel!;
            var items = Items?.ToStockTakingItems() ?? new StockTakingItems();

            return new StockTaking
            {
                Id = Id,
                CreatedAt = CreatedAt,
                ClosedAt = ClosedAt,
                CreatedBy = createdBy,
                ClosedBy = closedBy,
                CurrencyLabel = currencyLabel,
                Items = items
            }.SetVersionFrom(this);
        }

        public static StockTakingDto Create(StockTaking stockTaking)
        {
            if (stockTaking == null) throw new ArgumentNullException(nameof(stockTaking));

            var createdBy = UserInfoDto.CreateOrNull(stockTaking.CreatedBy);
            var closedBy = stockTaking.ClosedBy.IfNotNull(UserInfoDto.CreateOrNull);
            // Items are mapped one by one with StockTakingItemDto.Create, so a null Items sequence
            // makes Select throw ArgumentNullException, and a null element makes Create throw.
            var items = stockTaking.Items.Select(StockTakingItemDto.Create).ToList();

            return new StockTakingDto
            {
                Id = stockTaking.Id,
                CreatedAt = stockTaking.CreatedAt,
                ClosedAt = stockTaking.ClosedAt,
                CreatedBy = createdBy,
                ClosedBy = closedBy,
                CurrencyLabel = stockTaking.CurrencyLabel,
                Items = items
            }.SetVersionFrom(stockTaking);
        }
    }
}
