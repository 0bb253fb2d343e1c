/*
 * Carries an X/Y pair of decimals between the Coordinates model and its transport form, copying
 * both values unchanged in each direction.
 */
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs
{
    public class CoordinatesDto
    {
        public decimal X { get; set; }
        public decimal Y { get; set; }

        public Coordinates ToModel()
        {
            return new Coordinates(X, Y);
        }

        public static CoordinatesDto Create(Coordinates coords)
        {
            return new CoordinatesDto
            {
                X = coords.X,
                Y = coords.Y,
            };
        }
    }
}
