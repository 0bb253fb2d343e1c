/*
 * Converts between a [Flags] enum value and the list of its defined non-zero members. Both methods
 * throw InvalidOperationException for an enum type without [Flags], but only after their early
 * exits.
 */
#nullable enable
namespace WellaLio.API;

public static class FlagsEnumExtensions
{
    public static List<TEnum> ToFlagList<TEnum>(this TEnum value) where TEnum : struct, Enum
    {
        // Zero returns an empty list before the [Flags] check, so any enum's zero value is
        // accepted.
        if (EqualityComparer<TEnum>.Default.Equals(value, default))
        {
            return new List<TEnum>();
        }

        var enumType = typeof(TEnum);

        if (!enumType.IsDefined(typeof(FlagsAttribute), inherit: false))
        {
            throw new InvalidOperationException($"{enumType.Name} nie je enum s atribútom [Flags].");
        }

        // Composite members count too: with A=1, B=2 and AB=3, value 3 yields A, B and AB.
        var list = Enum.GetValues<TEnum>()
            .Where(flag => !EqualityComparer<TEnum>.Default.Equals(flag, default) && value.HasFlag(flag))
            .ToList();

        return list;
    }

    public static TEnum FromFlagList<TEnum>(this IEnumerable<TEnum>? flags) where TEnum : struct, Enum
    {
        if (flags == null)
        {
            return default;
        }

        var enumType = typeof(TEnum);

        if (!enumType.IsDefined(typeof(FlagsAttribute), inherit: false))
        {
            throw new InvalidOperationException($"{enumType.Name} nie je enum s atribútom [Flags].");
        }

        TEnum result = default;

        foreach (var flag in flags)
        {
            if (!EqualityComparer<TEnum>.Default.Equals(flag, default))
            {
                // Bits are ORed as ulong, so a repeated flag is harmless, and [A, B, A] gives 3.
                result = (TEnum)Enum.ToObject(enumType, Convert.ToUInt64(result) | Convert.ToUInt64(flag));
            }
        }

        return result;
    }
}
