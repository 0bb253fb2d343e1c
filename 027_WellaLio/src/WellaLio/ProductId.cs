/*
 * Identifies a product by a non-empty name and version, compared case-sensitively by ordinal
 * rules, with a hash that matches that equality and a display form of the name and version
 * separated by a space.
 */
using System;
using WellaLio.Resources;

namespace WellaLio {
    public sealed class ProductId: IEquatable<ProductId> {
        private readonly string name;
        private readonly string version;

        /// <summary>
        /// Null and empty strings are both rejected with ArgumentException, so Name and Version are
        /// never empty after construction.
        /// </summary>
        public ProductId(string name, string version) {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException(ValidationMessages.ProductNameIsNullOrEmpty, nameof(name));
            if (string.IsNullOrEmpty(version)) throw new ArgumentException(ValidationMessages.ProductVersionIsNullOrEmpty, nameof(version));

            this.name = name;
            this.version = version;
        }

        public string Name => name;

        public string Version => version;

        public override bool Equals(object obj) => Equals(obj as ProductId);

        public bool Equals(ProductId productId) => Equals(this, productId);
        public static bool Equals(ProductId x, ProductId y) {
            if (ReferenceEquals(x, y)) return true;
            if (x is null || y is null) return false;
            return string.Equals(x.Name, y.Name, StringComparison.Ordinal) && string.Equals(x.Version, y.Version, StringComparison.Ordinal);
        }

        public static bool operator ==(ProductId left, ProductId right) => Equals(left, right);

        public static bool operator !=(ProductId left, ProductId right) => !Equals(left, right);

        /// <summary>
        /// Starts from a fixed seed, mixes in the ordinal hash of the name by multiply and XOR,
        /// then does the same for the version; unchecked lets the multiplications wrap on overflow
        /// instead of throwing.
        /// </summary>
        public override int GetHashCode() {
            unchecked {
                var hashCode = (-2128831035 * 16777619) ^ (Name != null ? StringComparer.Ordinal.GetHashCode(Name) : 0);
                return (hashCode * 16777619) ^ (Version != null ? StringComparer.Ordinal.GetHashCode(Version) : 0);
            }
        }

        public override string ToString() => Name + " " + Version;
    }
}
