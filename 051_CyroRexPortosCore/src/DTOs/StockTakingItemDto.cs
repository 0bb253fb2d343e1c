/*
 * Maps one stock-taking line, with expected and actual quantities and its PLU, to and from a DTO.
 * It uses the QuantityDto and StockTakingItemPluDto conversions in both directions.
 */
namespace CyroRex.Portos.Core.DTOs
{
    using System;
    using CyroRex.Common.Extensions;
    using CyroRex.Data;
    using CyroRex.Math;
    using CyroRex.Portos.Core.Models;

    public class StockTakingItemDto
    {
        public QuantityDto? ExpectedQuantity { get; set; }

        public QuantityDto? ActualQuantity { get; set; }

        public StockTakingItemPluDto? Plu { get; set; }

        public StockTakingItem ToModel()
        {
            // A missing expected quantity becomes the default Quantity, while a missing actual
            // quantity stays null. Only the actual count can therefore be absent in the model.
            var expectedQuantity = ExpectedQuantity?.ToQuantity() ?? default;
            var actualQuantity = ActualQuantity?.ToQuantity();
            var plu = Plu?.ToModel();

            return new()
            {
                ExpectedQuantity = expectedQuantity,
                ActualQuantity = actualQuantity,
                Plu = plu
            };
        }

        public static StockTakingItemDto Create(StockTakingItem item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));

            var expectedQuantity = QuantityDto.Create(item.ExpectedQuantity);
            var actualQuantity = QuantityDto.Create(item.ActualQuantity);
            // Plu goes through IfNotNull before StockTakingItemPluDto.Create. The trailing
            // null-forgiving operator only silences the compiler and adds no check.
            var plu = item.Plu.IfNotNull(StockTakingItemPluDto.Create)!;

            return new()
            {
                ExpectedQuantity = expectedQuantity,
                ActualQuantity = actualQuantity,
                Plu = plu
            };
        }
    }
}
