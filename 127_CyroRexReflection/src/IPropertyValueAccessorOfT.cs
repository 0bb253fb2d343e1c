namespace CyroRex.Reflection
{
    /// <summary>
    /// Typed read of a property.
    /// </summary>
    public interface IPropertyValueAccessor<TClass, TValue> : IMemberValueAccessor<TClass, TValue>, IPropertyValueAccessor
    {
    }
}
