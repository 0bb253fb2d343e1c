/*
 * Declares the marker the C# compiler puts on types and members that use the required keyword.
 * EditorBrowsable set to Never hides it from code completion.
 */
using System.ComponentModel;

namespace System.Runtime.CompilerServices;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
[EditorBrowsable(EditorBrowsableState.Never)]
internal sealed class RequiredMemberAttribute : Attribute
{
	public RequiredMemberAttribute()
	{
	}
}
