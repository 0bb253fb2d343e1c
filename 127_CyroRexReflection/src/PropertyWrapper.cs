/*
 * Read-write property accessor. The constructor binds the getter and setter, non-public ones too,
 * into typed delegates once, and the typed members and the object-based interface members share
 * those delegates.
 */
using CyroRex.Reflection.Helpers;
using System;
using System.Reflection;

namespace CyroRex.Reflection;

internal class PropertyWrapper<TObject, TValue> : IPropertyAccessor<TObject, TValue>
{
    private readonly Func<TObject, TValue> getMethod;

    private readonly Action<TObject, TValue> setMethod;

    public PropertyWrapper(PropertyInfo propertyInfo)
    {
        MemberInfo = propertyInfo;

        getMethod = DelegateHelper.CreateGetDelegate<TObject, TValue>(propertyInfo, true);
        // On the member-based path, MemberHelper chooses this wrapper only after finding a set
        // method, public or not, on the property.
        setMethod = DelegateHelper.CreateSetDelegate<TObject, TValue>(propertyInfo, true);
    }

    public void SetValue(TObject source, TValue value)
    {
        setMethod(source, value);
    }

    public TValue GetValue(TObject source)
    {
        return getMethod(source);
    }

    object IMemberValueAccessor.GetValue(object source)
    {
        return getMethod((TObject)source);
    }

    /// <summary>
    /// Both casts run on every call; a source or value of a mismatched type throws
    /// InvalidCastException before the setter runs.
    /// </summary>
    void IMemberAccessor.SetValue(object source, object value)
    {
        setMethod((TObject)source, (TValue)value);
    }


    public string Name => MemberInfo.Name;

    public PropertyInfo MemberInfo { get; }

    MemberInfo IMemberValueAccessor.MemberInfo => MemberInfo;
}
