/*
 * Maps one stock-transfer line, with optional source and destination PLUs, an optional id and a
 * note, to and from a DTO.
 */
namespace CyroRex.Portos.Core.DTOs
{
    using System;
    using CyroRex.Common.Extensions;
    using CyroRex.Portos.Core.Models;

    public class StockTransferItemDto
    {
        public uint? Id { get; set; }

        public StockTransferItemPluDto? SourcePlu { get; set; }

        public StockTransferItemPluDto? DestinationPlu { get; set; }

        public string? Note { get; set; }

        /// <summary>
        /// Either PLU may be null and is then left null in the model. A PLU that is present is
        /// converted by StockTransferItemPluDto.ToModel.
        /// </summary>
        public StockTransferItem ToModel()
        {
            return new StockTransferItem
            {
                Id = Id,
                SourcePlu = SourcePlu?.ToModel(),
                DestinationPlu = DestinationPlu?.ToModel(),
                Note = Note
            };
        }

        public static StockTransferItemDto Create(StockTransferItem item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));

            // CreateOrNull keeps a missing source or destination PLU as null instead of throwing.
            var sourcePlu = StockTransferItemPluDto.CreateOrNull(item.SourcePlu);
            var destinationPlu = StockTransferItemPluDto.CreateOrNull(item.DestinationPlu);

            return new()
            {
                Id = item.Id,
                SourcePlu = sourcePlu,
                DestinationPlu = destinationPlu,
                Note = item.Note
            };
        }
    }
}
