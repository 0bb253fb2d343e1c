/*
 * True for null or for a boxed value equal to its type's default, like boxed 0; any non-null
 * reference object gives false.
 */
namespace CyroRex.Diff;

internal static class ObjectHelper
{
    public static bool IsNullOrDefault(object? value)
    {
        if (value == null)
            return true;

        var valueType = value.GetType();
        if (valueType.IsValueType)
        {
            var defaultValue = Activator.CreateInstance(valueType);
            if(value.Equals(defaultValue))
                return true;
        }

        return false;
    }
}
