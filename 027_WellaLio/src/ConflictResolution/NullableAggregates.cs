/*
 * Gathers nullable values passed as separate arguments into an array and reduces them with Max, or
 * Min for uint?, so several optional values compare in one call.
 */
using CollectionExtensions;

namespace ConflictResolution;

internal static class NullableAggregates
{
    public static IndexEntry? MaxOfD(
        params IndexEntry?[] values)
    {
        return values.Max();
    }
    
    public static Rank? MaxOfD(
        params Rank?[] values)
    {
        return values.Max();
    }

    public static uint? MaxOfD(params uint?[] values)
    {
        return values.Max();
    }
    
    public static uint? MinOfUInt(params uint?[] values)
    {
        return values.Min();
    }
}
