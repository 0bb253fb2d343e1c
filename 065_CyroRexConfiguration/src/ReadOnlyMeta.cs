/*
 * Concrete read-only metadata map whose constructors copy entries from another instance or a Meta,
 * with equality based on those copied entries.
 */
namespace CyroRex.Configuration
{
    public class ReadOnlyMeta : ReadOnlyMetaBase, System.IEquatable<ReadOnlyMeta>
    {
        public ReadOnlyMeta()
        {
        }

        public ReadOnlyMeta(ReadOnlyMeta meta) : base(meta) { }

        /// <summary>
        /// The cast selects the base constructor taking ReadOnlyMetaBase, which copies Data
        /// directly instead of going through the IMeta overload.
        /// </summary>
        public ReadOnlyMeta(Meta meta) : base((ReadOnlyMetaBase)meta) { }

        public override int GetHashCode() => base.GetHashCode();
        public override bool Equals(object obj) => obj is ReadOnlyMeta meta && this.Equals(meta);
        public bool Equals(ReadOnlyMeta other) => base.Equals(other);
    }
}
