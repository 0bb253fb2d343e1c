/*
 * Provides a view of one path inside a ReadOnlyMetaBase that stores no data itself. Every read and
 * every child lookup is forwarded to the root with this scope's path prepended.
 */
using System;
using System.Collections.Generic;

namespace CyroRex.Configuration
{
    internal sealed class MetaScope : IMetaScope
    {
        private string? key;

        internal MetaScope(ReadOnlyMetaBase root, string path)
        {
            Root = root ?? throw new ArgumentNullException(nameof(root));
            Path = path ?? throw new ArgumentNullException(nameof(path));
        }

        private ReadOnlyMetaBase Root { get; }

        /// <summary>
        /// With Path "db" and key "host", this reads root["db:host"].
        /// </summary>
        public MetaValue? this[string key] => Root[MetaPath.Combine(Path, key)];

        public string Key
        {
            get
            {
                // Path never changes, so the cached last segment cannot go stale.
                if (key is null)
                {
                    key = MetaPath.GetSectionKey(Path);
                }

                return key;
            }
        }

        public string Path { get; }

        public MetaValue? Value => Root[Path];

        public IMetaScope GetScope(string key)
        {
            return Root.GetScope(MetaPath.Combine(Path, key));
        }

        public IEnumerable<IMetaScope> GetChildren()
        {
            return Root.GetChildren(Path);
        }
    }
}
