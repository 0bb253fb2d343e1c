/*
 * Generic read-write member accessor that adds a SetValue typed by TClass and TValue.
 */
namespace CyroRex.Reflection
{
    public interface IMemberAccessor<TClass, TValue> : IPropertyValueAccessor<TClass, TValue>, IMemberValueAccessor<TClass, TValue>, IMemberAccessor
    {
        void SetValue(TClass source, TValue value);
    }
}
