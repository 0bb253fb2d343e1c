/*
 * Root document node at level 0, always built with a type, so IDocument.Type can return that type
 * as a non-nullable value.
 */
using System;

namespace CyroRex.KrosOmegaClient.Models.Documents
{
    internal class Document : DocumentNode, IDocument
    {
        public Document(DocumentNodeType type, params object[] args) : base(0, type, args)
        {
        }

        public Document(DocumentNodeType type) : base(0, type)
        {
        }

        DocumentNodeType IDocument.Type => this.Type.Value;
    }
}
