/*
 * Declares an empty, sealed, internal attribute that only marks what it's applied to.
 */
namespace Microsoft.CodeAnalysis;

internal sealed class EmbeddedAttribute : System.Attribute
{
}
