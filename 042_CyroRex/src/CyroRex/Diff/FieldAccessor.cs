/*
 * Describes one field for member access. Private fields count as unreadable, readonly and const
 * fields count as unwritable, and getters are compiled from the FieldInfo.
 */
using System.Linq.Expressions;
using System.Reflection;

namespace CyroRex.Diff;

internal sealed class FieldAccessor : MemberAccessor
{
    public delegate ref U RefGetter<T, U>(T obj);

    public FieldAccessor(FieldInfo fieldInfo)
        : base(fieldInfo)
    {
        IsReadable = fieldInfo.IsPrivate is false;
        // IsInitOnly marks readonly fields and IsLiteral marks const fields.
        IsWritable = fieldInfo.IsInitOnly is false && fieldInfo.IsLiteral is false;
        FieldInfo = fieldInfo;
    }

    public override bool IsReadable { get; }
    public override bool IsWritable { get; }

    public FieldInfo FieldInfo { get; }

    public override Type ValueType => FieldInfo.FieldType;

    internal override Func<TSource, TValue> CreateGetter<TSource, TValue>()
        => MemberInfoExtensions.CreateGetter<TSource, TValue>(FieldInfo);
}
