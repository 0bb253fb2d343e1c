/*
 * Transfers a zone, keyed by name, and its items between DTO and Zone, copying the version both
 * ways. Items go through ToZoneItems on the way in and ZoneItemDto.Create on the way out.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

using CyroRex.Data;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.DTOs.Extensions;

namespace CyroRex.Portos.Core.DTOs
{
    public class ZoneDto : VersionableObjectDto
    {
        [Key] public string? Name { get; set; }

        public string? DefaultFiscalName { get; set; }
        public List<ZoneItemDto>? Items { get; set; }
        public int? SortHint { get; set; }

        /// <summary>
        /// A null Items list becomes an empty ZoneItems, so the model never has missing items;
        /// SortHint passes through, null included.
        /// </summary>
        public Zone ToModel()
        {
            var items = Items?.ToZoneItems() ?? new ZoneItems();

            var result = new Zone(Name)
            {
                DefaultFiscalName = DefaultFiscalName,
                Items = items,
                SortHint = SortHint,
            };

            result.SetVersionFrom(this);

            return result;
        }

        /// <summary>
        /// zone.Items must be non-null for Select, and each item is converted through
        /// ZoneItemDto.Create, which throws on a null element.
        /// </summary>
        public static ZoneDto Create(Zone zone)
        {
            if (zone is null)
            {
                throw new ArgumentNullException(nameof(zone));
            }

            var items = zone.Items.Select(ZoneItemDto.Create).ToList();
            var result = new ZoneDto
            {
                Name = zone.Name,
                DefaultFiscalName = zone.DefaultFiscalName,
                Items = items,
                SortHint = zone.SortHint,

            };

            result.SetVersionFrom(zone);

            return result;
        }
    }
}
