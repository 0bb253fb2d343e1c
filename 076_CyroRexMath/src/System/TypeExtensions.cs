/*
 * Returns the assembly that declares a type, read through its TypeInfo.
 */
using System.Reflection;

namespace System
{
    internal static partial class TypeExtensions
    {
        public static Assembly GetAssembly(this Type type)
        {
            return type.GetTypeInfo().Assembly;
        }
    }
}
