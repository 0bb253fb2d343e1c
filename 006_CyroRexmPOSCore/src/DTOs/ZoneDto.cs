/*
 * Versioned DTO for a zone with a name, a default fiscal name and a list of zone items, converted
 * to and from the Zone model including its items and version.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

using CyroRex.mPOS.Core.DTOs.Extensions;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs
{
    public class ZoneDto : VersionableObjectDto
    {
        [Key]
        public string Name { get; set; }
        public string DefaultFiscalName { get; set; }
        public List<ZoneItemDto> Items { get; set; }

        public Zone ToModel()
        {
            // A null Items list stays null on the model rather than becoming an empty collection.
            var items = Items?.ToZoneItems();
            var model = new Zone();
            // Every property and the version are assigned between BeginInit and EndInit.
            model.BeginInit();
            model.Name = Name;
            model.DefaultFiscalName = DefaultFiscalName;
            model.Items = items;
            model.SetVersionFrom(this);
            model.EndInit();
            return model;
        }

        public static ZoneDto Create(Zone zone)
        {
            if (zone == null) throw new ArgumentNullException(nameof(zone));

            // A null entry in the zone's items makes ZoneItemDto.Create throw
            // ArgumentNullException.
            var dtoItems = zone.Items?.Select(ZoneItemDto.Create).ToList();
            var version = zone.GetVersion();
            var dto = new ZoneDto
            {
                Name = zone.Name,
                DefaultFiscalName = zone.DefaultFiscalName,
                Items = dtoItems
            };
            dto.SetVersion(version);

            return dto;
        }
    }
}
