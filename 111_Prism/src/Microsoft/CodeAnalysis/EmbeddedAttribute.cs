/*
 * Declares an internal marker attribute, usable on any target and not inherited.
 */
#pragma warning disable IDE0160

#nullable enable
namespace Microsoft.CodeAnalysis
{
    [System.AttributeUsage(System.AttributeTargets.All, Inherited = false)]
    internal sealed class EmbeddedAttribute : System.Attribute
    {
    }
}
