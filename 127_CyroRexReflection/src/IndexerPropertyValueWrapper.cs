/*
 * Read-only accessor for one fixed entry of an indexer. The index value is captured at
 * construction and passed with every read to a getter delegate that DelegateHelper binds once,
 * non-public getters included.
 */
using CyroRex.Reflection.Helpers;
using System;
using System.Reflection;

namespace CyroRex.Reflection;

internal class IndexerPropertyValueWrapper<TObject, TValue, TIndex> : IPropertyValueAccessor<TObject, TValue>
{
    private readonly TIndex index;
    private readonly Func<TObject, TIndex, TValue> getMethod;

    public IndexerPropertyValueWrapper(PropertyInfo propertyInfo, object indexValue)
    {
        MemberInfo = propertyInfo;
        // MemberHelper closes this type with TIndex set to the index's runtime type, so this cast
        // or unbox matches the value it was built from.
        index = (TIndex)indexValue;

        getMethod = DelegateHelper.CreateGetDelegate<TObject, TIndex, TValue>(propertyInfo, true);
    }

    public TValue GetValue(TObject source)
    {
        return getMethod(source, index);
    }

    object IMemberValueAccessor.GetValue(object source)
    {
        return getMethod((TObject)source, index);
    }

    public string Name => MemberInfo.Name;

    public PropertyInfo MemberInfo { get; }

    MemberInfo IMemberValueAccessor.MemberInfo => MemberInfo;
}
