/*
 * Maps a stock transfer numbering definition, with its active flag, type, format, repeat flag and
 * interval list, between the model and the transfer form. Interval conversion goes to
 * StockTransferNumberingIntervalDto, and version data is copied across in both directions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs
{
	public sealed class StockTransferNumberingDto : VersionableObjectDto
	{
		[Key]
		public string Id { get; set; }

		public bool IsActive { get; set; }

		public StockTransferType Type { get; set; }

		public string Format { get; set; }

		public bool Repeat { get; set; }

		public List<StockTransferNumberingIntervalDto> Numberings { get; set; }

		public StockTransferNumbering ToModel()
		{
			var intervalsModels = this.Numberings?.Select(x => x.ToModel()).ToList();

			var model = new StockTransferNumbering();
			// Fields are assigned between BeginInit and EndInit. The version is copied before
			// EndInit, so the model finishes initialization with it in place.
			model.BeginInit();

			model.Id = this.Id;
			model.IsActive = this.IsActive;
			model.Type = this.Type;
			model.Format = this.Format;
			model.Repeat = this.Repeat;

			// Intervals are appended to the collection the model already holds rather than
			// replacing it. With null Numberings, that collection is left as the model created it.
			if (intervalsModels != null)
				model.Numberings.AddRange(intervalsModels);

			model.SetVersionFrom(this);
			model.EndInit();

			return model;
		}

		public static StockTransferNumberingDto Create(StockTransferNumbering numbering)
		{
			if (numbering == null)
				throw new ArgumentNullException(nameof(numbering));

			var intervalDtos = numbering.Numberings?.Select(StockTransferNumberingIntervalDto.Create).ToList();

			var dto = new StockTransferNumberingDto
			{
				Id = numbering.Id,
				IsActive = numbering.IsActive,
				Type = numbering.Type,
				Format = numbering.Format,
				Repeat = numbering.Repeat,
				Numberings = intervalDtos
			};

			dto.SetVersionFrom(numbering);

			return dto;
		}
	}
}
