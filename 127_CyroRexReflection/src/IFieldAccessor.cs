/*
 * Field accessor interfaces: an empty one for reading fields, and a generic one that adds a
 * SetValue typed by TClass and TValue.
 */
namespace CyroRex.Reflection
{
    public interface IFieldAccessor : IFieldValueAccessor
    {
    }

    public interface IFieldAccessor<TClass, TValue> : IMemberValueAccessor<TClass, TValue>, IFieldAccessor, IMemberAccessor
    {
        void SetValue(TClass source, TValue value);
    }
}
