/*
 * Converts a stock transfer numbering between its domain model and its transfer shape in both
 * directions. It carries the id, active flag, type, format, repeat flag and a list of interval
 * entries. ToModel converts each interval with StockTransferNumberingIntervalDto.ToModel and
 * appends the results to the model's own Numberings collection. Create goes the other way through
 * StockTransferNumberingIntervalDto.Create. Both directions copy version information with
 * SetVersionFrom as the last step before returning.
 */
using CyroRex.Portos.Core.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace CyroRex.Portos.Core.DTOs
{
    public sealed class StockTransferNumberingDto : VersionableObjectDto
    {
        [Key]
        public string Id { get; set; }

        /// <summary>
        /// Defaults to false, so a payload that omits the flag maps to an inactive numbering.
        /// </summary>
        public bool IsActive { get; set; } = false;

        public StockTransferType Type { get; set; }

        public string Format { get; set; }

        public bool Repeat { get; set; }

        public List<StockTransferNumberingIntervalDto> Numberings { get; set; }


        public StockTransferNumbering ToModel()
        {
            // A null list stays null here and nothing is appended below, so the model keeps the
            // collection its constructor gives it.
            var numberings = Numberings?
                .Select(x => x.ToModel())
                .ToList();

            var numbering = new StockTransferNumbering()
            {
                Id = Id,
                IsActive = IsActive,
                Type = Type,
                Format = Format,
                Repeat = Repeat
            };

            if (numberings != null)
            {
                // Intervals are appended to the model's existing collection rather than assigned,
                // so the model keeps its own list instance.
                numbering.Numberings.AddRange(numberings);
            }

            numbering.SetVersionFrom(this);
            return numbering;
        }

        public static StockTransferNumberingDto Create(StockTransferNumbering numbering)
        {
            if (numbering is null)
            {
                throw new ArgumentNullException(nameof(numbering));
            }

            // A null model collection yields a null DTO list, not an empty one; otherwise the
            // mapping is one to one and keeps order.
            var numberings = numbering.Numberings?
                .Select(StockTransferNumberingIntervalDto.Create)
                .ToList();

            var dto = new StockTransferNumberingDto
            {
                Id = numbering.Id,
                IsActive = numbering.IsActive,
                Type = numbering.Type,
                Format = numbering.Format,
                Repeat = numbering.Repeat,

                Numberings = numberings
            };

            dto.SetVersionFrom(numbering);
            return dto;
        }
    }
}
