/*
 * Read accessor for properties that redeclares MemberInfo with the type PropertyInfo.
 */
using System.Reflection;

namespace CyroRex.Reflection
{
    public interface IPropertyValueAccessor : IMemberValueAccessor
    {
        PropertyInfo MemberInfo { get; }
    }
}
