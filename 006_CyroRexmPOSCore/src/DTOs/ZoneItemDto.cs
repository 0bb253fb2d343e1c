/*
 * Unversioned DTO for one zone item (its name, table flag and optional layout metadata), converted
 * to and from ZoneItem.
 */
using System;
using System.ComponentModel.DataAnnotations;

using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs
{
    public class ZoneItemDto
    {
        public string Name { get; set; }
        public bool IsTable { get; set; }
        public ZoneItemMetaDto Meta { get; set; }

        public ZoneItem ToModel()
        {
            // Null metadata stays null on the model; otherwise it is converted first, before the
            // model's init block.
            var meta = Meta?.ToModel();
            var model = new ZoneItem();
            model.BeginInit();
            model.Name = Name;
            model.IsTable = IsTable;
            model.Meta = meta;
            model.EndInit();
            return model;
        }

        public static ZoneItemDto Create(ZoneItem item)
        {
            // A null item throws; metadata is converted through ZoneItemMetaDto.Create via
            // IfNotNull.
            if (item == null) throw new ArgumentNullException(nameof(item));

            var meta = item.Meta.IfNotNull(ZoneItemMetaDto.Create);
            return new ZoneItemDto
            {
                Name = item.Name,
                IsTable = item.IsTable,
                Meta = meta
            };
        }
    }
}
