/*
 * Wraps a MetaScope or MetaDataScope so nested scope and child lookups come back as RawMetaScope
 * instances typed as IRawMetaScope; the explicit read-only interface members forward to these
 * typed methods.
 */
using System.Collections.Generic;
using System.Linq;
using CyroRex.Metadata;

namespace CyroRex.Metadata
{
    internal sealed class RawMetaScope : MetaScope<RawMetaValue>, IRawMetaScope
    {
        internal RawMetaScope(MetaScope<RawMetaValue> data) : base(data)
        {
        }

        internal RawMetaScope(MetaDataScope<RawMetaValue> data) : base(data)
        {
        }

        public IRawMetaScope GetScope(string key)
        {
            // Wraps the base scope result so nesting stays raw-typed at every level.
            return new RawMetaScope(base.GetScope(key));
        }

        IEnumerable<IReadOnlyRawMetaScope> IReadOnlyRawMeta.GetChildren()
        {
            return GetChildren();
        }

        IReadOnlyRawMetaScope IReadOnlyRawMeta.GetScope(string key)
        {
            return GetScope(key);
        }

        public new IEnumerable<IRawMetaScope> GetChildren()
        {
            return Data.GetChildren().Select(i => new RawMetaScope(i));
        }
    }
}
