/*
 * DTO for a zone item's layout (position, width, height, shape, rotation and color), converted to
 * and from ZoneItemMeta.
 */
using System;

using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs
{
    public class ZoneItemMetaDto
    {
        public CoordinatesDto Position { get; set; }
        public decimal Width { get; set; }
        public decimal Height { get; set; }
        public ZoneItemShape Shape { get; set; }
        public int Rotation { get; set; }
        public string Color { get; set; }

        public ZoneItemMeta ToModel()
        {
            // A missing position becomes default(Coordinates) instead of failing.
            var position = Position?.ToModel() ?? default(Coordinates);
            var model = new ZoneItemMeta();
            // All six values are assigned inside the BeginInit/EndInit block.
            model.BeginInit();
            model.Position = position;
            // Width, height, rotation and color are copied unchanged; no range or format checks
            // happen here.
            model.Width = Width;
            model.Height = Height;
            model.Shape = Shape;
            model.Rotation = Rotation;
            model.Color = Color;
            model.EndInit();
            return model;
        }

        public static ZoneItemMetaDto Create(ZoneItemMeta meta)
        {
            if (meta == null) throw new ArgumentNullException(nameof(meta));

            // Position is converted through CoordinatesDto.Create on every call.
            var position = CoordinatesDto.Create(meta.Position);
            return new ZoneItemMetaDto
            {
                Position = position,
                Width = meta.Width,
                Height = meta.Height,
                Shape = meta.Shape,
                Rotation = meta.Rotation,
                Color = meta.Color
            };
        }
    }
}
