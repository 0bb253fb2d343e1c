/*
 * A document is a node that also reports which DocumentNodeType it is.
 */
using System;
using CyroRex.KrosOmegaClient.Models.Documents;

namespace CyroRex.KrosOmegaClient.Models.Documents
{
    internal interface IDocument : IDocumentNode
    {
        DocumentNodeType Type { get; }
    }
}
