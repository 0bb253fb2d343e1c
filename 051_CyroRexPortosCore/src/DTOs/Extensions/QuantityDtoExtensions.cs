/*
 * Converts a possibly null DTO to a Quantity, giving Quantity's default when the DTO is null.
 */
using CyroRex.Math;

namespace CyroRex.Portos.Core.DTOs.Extensions
{
    public static class QuantityDtoExtensions
    {
        public static Quantity ToQuantityOrDefault(this QuantityDto self)
        {
            return self?.ToQuantity() ?? default;
        }
    }
}
