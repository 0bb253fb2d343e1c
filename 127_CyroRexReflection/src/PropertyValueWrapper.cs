/*
 * Read-only property accessor that MemberHelper chooses when the property has no set method. The
 * getter, non-public included, is bound once into a Func, and both GetValue overloads call it.
 */
using CyroRex.Reflection.Helpers;
using System;
using System.Reflection;

namespace CyroRex.Reflection;

internal class PropertyValueWrapper<TObject, TValue> : IPropertyValueAccessor<TObject, TValue>
{
    private readonly Func<TObject, TValue> getMethod;

    public PropertyValueWrapper(PropertyInfo propertyInfo)
    {
        MemberInfo = propertyInfo;

        // For a property declared on a struct, DelegateHelper compiles an expression tree instead
        // of binding the get method.
        getMethod = DelegateHelper.CreateGetDelegate<TObject, TValue>(propertyInfo, true);
    }

    public TValue GetValue(TObject source)
    {
        return getMethod(source);
    }

    object IMemberValueAccessor.GetValue(object source)
    {
        return getMethod((TObject)source);
    }
    public string Name => MemberInfo.Name;

    public PropertyInfo MemberInfo { get; }

    MemberInfo IMemberValueAccessor.MemberInfo => MemberInfo;
}
