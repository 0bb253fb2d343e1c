/*
 * Declares an empty internal marker attribute named EmbeddedAttribute.
 */
namespace Microsoft.CodeAnalysis;

internal sealed class EmbeddedAttribute : System.Attribute
{
}
