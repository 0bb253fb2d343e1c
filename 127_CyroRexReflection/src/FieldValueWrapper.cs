/*
 * Wraps a field in a read-only accessor. The constructor compiles a getter delegate once through
 * DelegateHelper, and both the typed and the object-based GetValue call it, so reads skip per-call
 * reflection.
 */
using CyroRex.Reflection.Helpers;
using System;
using System.Reflection;

namespace CyroRex.Reflection;

internal class FieldValueWrapper<TObject, TValue> : IFieldValueAccessor<TObject, TValue>
{
    private readonly Func<TObject, TValue> getMethod;

    public FieldValueWrapper(FieldInfo fieldInfo)
    {
        MemberInfo = fieldInfo;

        getMethod = DelegateHelper.CreateGetDelegate<TObject, TValue>(fieldInfo);
    }

    public TValue GetValue(TObject source)
    {
        return getMethod(source);
    }

    /// <summary>
    /// Casts source to TObject before calling the getter, so a source of an unrelated type throws
    /// InvalidCastException.
    /// </summary>
    object IMemberValueAccessor.GetValue(object source)
    {
        return getMethod((TObject)source);
    }

    public string Name => MemberInfo.Name;

    public FieldInfo MemberInfo { get; }

    MemberInfo IMemberValueAccessor.MemberInfo => MemberInfo;
}
