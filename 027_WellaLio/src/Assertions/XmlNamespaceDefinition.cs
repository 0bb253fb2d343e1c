namespace Assertions;

internal sealed class XmlNamespaceDefinition
{
}
