/*
 * Read accessor for fields that redeclares MemberInfo with the type FieldInfo.
 */
using System.Reflection;

namespace CyroRex.Reflection
{
    public interface IFieldValueAccessor : IMemberValueAccessor
    {
        FieldInfo MemberInfo { get; }
    }
}
