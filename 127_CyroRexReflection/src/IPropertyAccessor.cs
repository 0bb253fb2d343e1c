/*
 * Property accessor interfaces: an untyped one that joins property reading with untyped writes,
 * and a generic one that adds a typed SetValue.
 */
namespace CyroRex.Reflection
{
    public interface IPropertyAccessor : IPropertyValueAccessor, IMemberAccessor
    {
    }

    public interface IPropertyAccessor<TClass, TValue> : IPropertyValueAccessor<TClass, TValue>, IMemberValueAccessor<TClass, TValue>, IPropertyAccessor, IMemberAccessor
    {
        void SetValue(TClass source, TValue value);
    }
}
