/*
 * Describes a tree node with a byte Level, untyped Args, child nodes and a string export form.
 */
using System.Collections.Generic;



namespace CyroRex.KrosOmegaClient.Models.Documents
{
    internal interface IDocumentNode
    {
        byte Level { get; }

        object[] Args { get; }

        IEnumerable<IDocumentNode> Children { get; }
 
        string ToExportString();
    }
}
