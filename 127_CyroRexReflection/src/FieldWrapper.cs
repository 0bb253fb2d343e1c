/*
 * Read-write accessor for a field. The constructor builds a getter and a setter delegate once
 * through DelegateHelper, and the typed members and the object-based interface members all reuse
 * those two delegates.
 */
using CyroRex.Reflection.Helpers;
using System;
using System.Reflection;

namespace CyroRex.Reflection;

internal class FieldWrapper<TObject, TValue> : IFieldAccessor<TObject, TValue>
{
    private readonly Func<TObject, TValue> _getMethod;

    private readonly Action<TObject, TValue> _setMethod;

    public FieldWrapper(FieldInfo fieldInfo)
    {
        MemberInfo = fieldInfo;

        _getMethod = DelegateHelper.CreateGetDelegate<TObject, TValue>(fieldInfo);
        // On the member-based path, MemberHelper sends only fields without the InitOnly flag here;
        // readonly fields get FieldValueWrapper instead.
        _setMethod = DelegateHelper.CreateSetDelegate<TObject, TValue>(fieldInfo);
    }

    public void SetValue(TObject source, TValue value)
    {
        _setMethod(source, value);
    }

    public TValue GetValue(TObject source)
    {
        return _getMethod(source);
    }

    object IMemberValueAccessor.GetValue(object source)
    {
        return _getMethod((TObject)source);
    }

    /// <summary>
    /// Both arguments are cast, so value must be a TValue, or null when TValue is a reference or
    /// nullable type.
    /// </summary>
    void IMemberAccessor.SetValue(object source, object value)
    {
        _setMethod((TObject)source, (TValue)value);
    }


    public string Name => MemberInfo.Name;

    public FieldInfo MemberInfo { get; }

    MemberInfo IMemberValueAccessor.MemberInfo => MemberInfo;
}
