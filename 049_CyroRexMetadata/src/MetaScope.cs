/*
 * Specializes the wrapper for MetaValue so it can serve the non-generic scope interfaces. GetScope
 * and GetChildren re-wrap each returned MetaDataScope in a new MetaScope, which shares that
 * scope's data.
 */
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Metadata;

internal sealed class MetaScope : MetaScope<MetaValue>,
    IMetaScope, IReadOnlyMetaScope
{
    internal MetaScope(MetaScope<MetaValue> data) : base(data)
    {
    }

    internal MetaScope(MetaDataScope<MetaValue> data) : base(data)
    {
    }

    public new IMetaScope GetScope(string key)
    {
        return new MetaScope(base.GetScope(key));
    }

    public IEnumerable<IMetaScope> GetChildren()
    {
        return Data.GetChildren().Select(i => new MetaScope(i));
    }

    IReadOnlyMetaScope IReadOnlyMeta.GetScope(string key)
    {
        return GetScope(key);
    }

    IEnumerable<IReadOnlyMetaScope> IReadOnlyMeta.GetChildren()
    {
        return GetChildren();
    }
}
