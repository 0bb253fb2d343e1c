/*
 * Read-write accessor for a single indexer entry, such as the item at index 3. The index is fixed
 * at construction, and getter and setter delegates, non-public ones included, are bound once and
 * called with that index on every access.
 */
using CyroRex.Reflection.Helpers;
using System;
using System.Reflection;

namespace CyroRex.Reflection;

internal class IndexerPropertyWrapper<TObject, TValue, TIndex> : IPropertyAccessor<TObject, TValue>
{
    private readonly TIndex index;
    private readonly Func<TObject, TIndex, TValue> getMethod;
    private readonly Action<TObject, TIndex, TValue> setMethod;

    public IndexerPropertyWrapper(PropertyInfo propertyInfo, object indexValue)
    {
        MemberInfo = propertyInfo;
        index = (TIndex)indexValue;

        getMethod = DelegateHelper.CreateGetDelegate<TObject, TIndex, TValue>(propertyInfo, true);
        // Binds the set method, private ones included, as an Action taking target, index and value
        // in that order.
        setMethod = DelegateHelper.CreateSetDelegate<TObject, TIndex, TValue>(propertyInfo, true);
    }

    public void SetValue(TObject source, TValue value)
    {
        setMethod(source, index, value);
    }

    public TValue GetValue(TObject source)
    {
        return getMethod(source, index);
    }

    object IMemberValueAccessor.GetValue(object source)
    {
        return getMethod((TObject)source, index);
    }

    /// <summary>
    /// Object-based set: source is cast to TObject and value to TValue, while the stored index
    /// fills the middle argument.
    /// </summary>
    void IMemberAccessor.SetValue(object source, object value)
    {
        setMethod((TObject)source, index, (TValue)value);
    }


    public string Name => MemberInfo.Name;

    public PropertyInfo MemberInfo { get; }

    MemberInfo IMemberValueAccessor.MemberInfo => MemberInfo;
}
