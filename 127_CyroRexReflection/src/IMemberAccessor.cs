/*
 * Adds writes to member reading, with the target and the value both passed as object.
 */
namespace CyroRex.Reflection
{
    public interface IMemberAccessor : IMemberValueAccessor
    {
        void SetValue(object source, object value);
    }
}
