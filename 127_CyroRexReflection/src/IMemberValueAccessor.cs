/*
 * Base reading contract: the member's metadata, its name, and its value read from a source as
 * object.
 */
using System.Reflection;

namespace CyroRex.Reflection
{
    public interface IMemberValueAccessor
    {
        MemberInfo MemberInfo { get; }

        string Name { get; }

        object GetValue(object source);
    }
}
