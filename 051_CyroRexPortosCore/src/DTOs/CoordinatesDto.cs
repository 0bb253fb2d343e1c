/*
 * Holds an X/Y pair of decimals that maps to and from the Coordinates model and can be
 * deep-cloned.
 */
using CyroRex.Data;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    public class CoordinatesDto : IDeepCloneable<CoordinatesDto>
    {
        public Coordinates ToModel()
        {
            return new Coordinates(X, Y);
        }

        public static CoordinatesDto Create(Coordinates coords) => new CoordinatesDto()
        {
            X = coords.X,
            Y = coords.Y
        };

        /// <summary>
        /// Overload for an optional value. No value yields a null DTO, and a present value is
        /// handed to the non-nullable Create.
        /// </summary>
        public static CoordinatesDto Create(Coordinates? coords) => coords.HasValue ? Create(coords.Value) : null;

        public CoordinatesDto DeepClone() => new CoordinatesDto()
        {
            X = X,
            Y = Y
        };

        object IDeepCloneable.DeepClone() => DeepClone();

        public decimal X { get; set; }
        public decimal Y { get; set; }
    }
}
