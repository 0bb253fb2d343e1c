/*
 * Range checks treating -1 as the one accepted negative value; 0 passes the first check but not
 * the second.
 */
namespace Utilities
{
    internal static class IntValidation
    {
        public static bool IsNonNegativeOrUnknown(int value)
        {
            return (value >= 0) || (value == -1);
        }
        public static bool IsPositiveOrUnknown(int value)
        {
            return (value > 0) || (value == -1);
        }
    }
}
