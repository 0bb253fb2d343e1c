/*
 * Tree of export records: each node holds a level, an optional type and an argument list, accepts
 * only children exactly one level deeper, and renders itself and then its children depth-first as
 * tab-separated lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CyroRex.KrosOmegaClient.Models.Documents
{
    internal class DocumentNode : IDocumentNode
    {
        private readonly byte level;
        private readonly DocumentNodeType? type;
        private readonly object[] args;
        private readonly List<IDocumentNode> children;

        /// <summary>
        /// A null args array throws; leaving the params out gives an empty array, so the node
        /// exports only its prefix.
        /// </summary>
        public DocumentNode(byte level, params object[] args)
        {
            if (args == null)
            {
                throw new ArgumentNullException(nameof(args));
            }

            this.level = level;
            this.args = args;
            this.children = new List<IDocumentNode>();
        }

        public DocumentNode(byte level, DocumentNodeType type, params object[] args) : this(level, args)
        {
            this.type = type;
        }

        public byte Level => level;

        public DocumentNodeType? Type => type;

        public object[] Args => args;

        public IEnumerable<IDocumentNode> Children => children;

        public void AddChild(IDocumentNode child)
        {
            // Level + 1 is computed as int, so a level-255 parent expects 256 and rejects every
            // byte-level child.
            var expectedChildLevel = this.Level + 1;

            if (child.Level != expectedChildLevel)
            {
                throw new InvalidOperationException($"Cannot add child element with level {child.Level} to document. Expected child element level: {expectedChildLevel}.");
            }

            this.children.Add(child);
        }

        /// <summary>
        /// No level check is made here; returns false when the child is not in the list.
        /// </summary>
        public bool RemoveChild(IDocumentNode child)
        {
            return this.children.Remove(child);
        }

        public string ToExportString()
        {
            var builder = new StringBuilder();
            var delimiter = '\t'.ToString();

            // The prefix is R plus the two-digit level, e.g. level 3 gives R03.
            var line = $"R{level:D2}";

            if (this.Type.HasValue)
            {
                line += $"{delimiter}{this.Type.ToExportString()}";
            }

            if (this.Args.Length > 0)
            {
                // String.Join over an object array returns an empty string when the first element
                // is null, so that element is replaced here; this writes into the node's own Args
                // array.
                this.Args[0] = this.Args[0] ?? string.Empty;

                var joinedArgs = String.Join(delimiter, this.Args);

                line += $"{delimiter}{joinedArgs}";
            }

            builder.AppendLine(line);

            foreach (var child in this.Children)
            {
                var childExportString = child.ToExportString();
                builder.Append(childExportString);
            }

            return builder.ToString();
        }
    }
}
