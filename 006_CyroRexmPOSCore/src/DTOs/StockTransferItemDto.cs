/*
 * Converts stock transfer items between the model and the transfer form in both directions. Source
 * and destination articles are handed to StockTransferItemPluDto, so each item's article pair
 * moves together with its Id and note.
 */
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Models;
using CyroRex.Math.Extensions;
using System;

namespace CyroRex.mPOS.Core.DTOs
{
	public class StockTransferItemDto
	{
		/// <summary>
		/// Item Id.
		/// </summary>
		public uint? Id { get; set; }

		/// <summary>
		/// Source article.
		/// </summary>
		public StockTransferItemPluDto SourcePlu { get; set; }

		/// <summary>
		/// Destination article.
		/// </summary>
		public StockTransferItemPluDto DestinationPlu { get; set; }

		/// <summary>
		/// Note for item.
		/// </summary>
		public string Note { get; set; }

		public StockTransferItem ToModel()
		{
			// A missing source or destination article stays null in the model rather than being
			// replaced by a default.
			var sourcePlu = this.SourcePlu?.ToModel();
			var destinationPlu = this.DestinationPlu?.ToModel();

			return new StockTransferItem
			{
				Id = this.Id,
				SourcePlu = sourcePlu,
				DestinationPlu = destinationPlu,
				Note = this.Note
			};
		}

		public static StockTransferItemDto Create(StockTransferItem item)
		{
			// Null items are rejected here, while a null article inside an item is passed through
			// as null by IfNotNull.
			if (item == null)
				throw new ArgumentNullException(nameof(item));

			var sourcePlu = item.SourcePlu.IfNotNull(StockTransferItemPluDto.Create);
			var destinationPlu = item.DestinationPlu.IfNotNull(StockTransferItemPluDto.Create);

			return new StockTransferItemDto
			{
				Id = item.Id,
				SourcePlu = sourcePlu,
				DestinationPlu = destinationPlu,
				Note = item.Note,
			};
		}
	}
}
