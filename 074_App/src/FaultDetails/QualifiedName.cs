/*
 * Immutable pair of a name and a namespace URI. The XML helpers use the name as a prefix or
 * attribute name, and the URI as the namespace or attribute value.
 */
namespace FaultDetails
{
    internal sealed class QualifiedName
    {
        private readonly string name;
        private readonly string namespaceUri;

        public QualifiedName(string name, string namespaceUri)
        {
            this.name = name;
            this.namespaceUri = namespaceUri;
        }

        public string GetName() => name;
        public string GetNamespaceUri() => namespaceUri;
    }
}
