/*
 * Transfers one zone item, its name, table flag and optional layout meta, between DTO and
 * ZoneItem.
 */
using System;

using CyroRex.Common.Extensions;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    public class ZoneItemDto
    {
        public string? Name { get; set; }

        public bool IsTable { get; set; }

        public ZoneItemMetaDto? Meta { get; set; }

        /// <summary>
        /// A null Meta stays null in the model.
        /// </summary>
        public ZoneItem ToModel()
        {
            var meta = Meta?.ToModel();

            return new ZoneItem
            {
                Name = Name,
                IsTable = IsTable,
                Meta = meta,
            };
        }

        /// <summary>
        /// Throws on a null item; Meta is converted only when present, so a missing meta stays
        /// missing.
        /// </summary>
        public static ZoneItemDto Create(ZoneItem item)
        {
            if (item is null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            var meta = item.Meta.IfNotNull(ZoneItemMetaDto.Create);

            return new ZoneItemDto
            {
                Name = item.Name,
                IsTable = item.IsTable,
                Meta = meta,
            };
        }
    }
}
