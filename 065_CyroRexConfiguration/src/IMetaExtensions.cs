/*
 * Flattens an IMeta tree into pairs keyed by full path, depth first, with each parent yielded
 * before its descendants, and it yields only nodes that carry a value.
 */
using System.Collections.Generic;

namespace CyroRex.Configuration
{
    public static class IMetaExtensions
    {
        public static IEnumerable<KeyValuePair<string, MetaValue>> GetData(this IMeta meta, string? key = null)
        {
            return GetData(meta, key, null);
        }

        /// <summary>
        /// The key selects a starting scope and prefix builds up the yielded path. With prefix
        /// null, keys are relative to that scope, so children "a"=1 and "a:b"=2 yield ("a",1) then
        /// ("a:b",2).
        /// </summary>
        public static IEnumerable<KeyValuePair<string, MetaValue>> GetData(this IMeta meta, string? key, string? prefix)
        {
            if (meta is null) throw new System.ArgumentNullException(nameof(meta));

            if (key is { })
            {
                meta = meta.GetScope(key);
            }

            foreach (IMetaScope child in meta.GetChildren())
            {
                // Reuses key for the full path; the key parameter has already been consumed above.
                key = prefix is { } ? MetaPath.Combine(prefix, child.Key) : child.Key;

                if (child.Value.HasValue)
                {
                    yield return new KeyValuePair<string, MetaValue>(key, child.Value.Value);
                }

                // Recurses on the child by its relative key, passing the child's full path as the
                // new prefix.
                foreach (KeyValuePair<string, MetaValue> pair in meta.GetData(child.Key, key))
                {
                    yield return pair;
                }
            }
        }
    }
}
