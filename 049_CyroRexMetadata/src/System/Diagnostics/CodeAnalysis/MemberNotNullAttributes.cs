/*
 * Internal definitions of the nullable-analysis attributes that mark members as non-null after a
 * method or property returns, or after it returns a given bool; the compiler recognizes them by
 * their full name in System.Diagnostics.CodeAnalysis.
 */
using System.Diagnostics;


namespace System.Diagnostics.CodeAnalysis;

[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, Inherited = false, AllowMultiple = true)]
[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal sealed class MemberNotNullAttribute : Attribute
{
    public string[] Members { get; }

    /// <summary>
    /// Wraps the single name in a one-element array so that Members has the same shape for both
    /// constructors.
    /// </summary>
    public MemberNotNullAttribute(string member)
    {
        Members = new[] { member };
    }

    public MemberNotNullAttribute(params string[] members)
    {
        Members = members;
    }
}

[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, Inherited = false, AllowMultiple = true)]
[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal sealed class MemberNotNullWhenAttribute : Attribute
{
    public bool ReturnValue { get; }

    public string[] Members { get; }

    public MemberNotNullWhenAttribute(bool returnValue, string member)
    {
        ReturnValue = returnValue;
        Members = new[] { member };
    }

    public MemberNotNullWhenAttribute(bool returnValue, params string[] members)
    {
        ReturnValue = returnValue;
        Members = members;
    }
}
