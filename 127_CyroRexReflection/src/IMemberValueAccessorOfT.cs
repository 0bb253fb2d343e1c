/*
 * Generic read contract that adds a GetValue typed by TClass and TValue.
 */
namespace CyroRex.Reflection
{
    public interface IMemberValueAccessor<TClass, TValue> : IMemberValueAccessor
    {
        TValue GetValue(TClass source);
    }
}
