namespace CyroRex.Reflection
{
    /// <summary>
    /// Typed read of a field.
    /// </summary>
    public interface IFieldValueAccessor<TClass, TValue> : IMemberValueAccessor<TClass, TValue>, IFieldValueAccessor
    {
    }
}
