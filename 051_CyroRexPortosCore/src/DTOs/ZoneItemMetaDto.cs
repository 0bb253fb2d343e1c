/*
 * Transfers a zone item's layout, its position, size, shape, rotation and color, between DTO and
 * ZoneItemMeta. The position goes through CoordinatesDto in each direction, and every other field
 * is copied as it is.
 */
using System;

using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    public class ZoneItemMetaDto
    {
        public CoordinatesDto? Position { get; set; }

        public decimal Width { get; set; }

        public decimal Height { get; set; }

        public ZoneItemShape Shape { get; set; }

        public int Rotation { get; set; }

        public string? Color { get; set; }

        /// <summary>
        /// A missing Position becomes the default coordinates rather than null, so a model built
        /// from a partial DTO always has a position; size, shape, rotation and color are copied
        /// unchanged.
        /// </summary>
        public ZoneItemMeta ToModel()
        {
            var position = Position?.ToModel() ?? default;

            return new ZoneItemMeta
            {
                Position = position,
                Width = Width,
                Height = Height,
                Shape = Shape,
                Rotation = Rotation,
                Color = Color,
            };
        }

        /// <summary>
        /// Throws on a null meta. The position is always passed through CoordinatesDto.Create,
        /// while Color may stay null.
        /// </summary>
        public static ZoneItemMetaDto Create(ZoneItemMeta meta)
        {
            if (meta is null)
            {
                throw new ArgumentNullException(nameof(meta));
            }

            var position = CoordinatesDto.Create(meta.Position);

            return new ZoneItemMetaDto
            {
                Position = position,
                Width = meta.Width,
                Height = meta.Height,
                Shape = meta.Shape,
                Rotation = meta.Rotation,
                Color = meta.Color,
            };
        }
    }
}
