/*
 * Null-tolerant Quantity conversion: a null DTO gives default(Quantity) instead of throwing.
 */
using CyroRex.Math;

namespace CyroRex.mPOS.Core.DTOs.Extensions
{
    public static class QuantityDtoExtensions
    {
        public static Quantity ToQuantityOrDefault(this QuantityDto self)
        {
            return self?.ToQuantity() ?? default(Quantity);
        }
    }
}
