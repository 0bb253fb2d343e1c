using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using CyroRex.Collections.Comparers;

namespace CyroRex.Portos.Core.Models
{
    public sealed class ProductLicenseDkps : IReadOnlyCollection<string>, IEquatable<ProductLicenseDkps>
    {
        /// <summary>
        /// Equality and hashing ignore item order and use ordinal, case-sensitive string
        /// comparison.
        /// </summary>
        private static readonly CollectionComparer<string> itemsComparer =
            new(CollectionOrderComparision.Irrespective, StringComparer.Ordinal);

        private readonly IReadOnlyCollection<string> items;

        public static ProductLicenseDkps Empty { get; } = new ProductLicenseDkps();

        public ProductLicenseDkps() : this(Enumerable.Empty<string>())
        {
        }

        public ProductLicenseDkps(IEnumerable<string> items)
        {
            if (items is null)
                throw new ArgumentNullException(nameof(items));

            // Snapshots the input, so later changes to the source sequence do not affect this
            // instance.
            this.items = items.ToList().AsReadOnly();
        }


        /// <inheritdoc />
        public int Count => this.items.Count;


        /// <inheritdoc />
        public IEnumerator<string> GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        /// <inheritdoc />
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();


        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Uses the same comparer as Equals, so instances with the same items in a different
            // order hash equally.
            return itemsComparer.GetHashCode(this.items);
        }


        public bool Contains(string dkp)
        {
            // Ordinal comparison, so codes differing only in case are different codes.
            return this.items.Contains(dkp, StringComparer.Ordinal);
        }


        /// <inheritdoc />
        public override bool Equals(object? obj)
        {
            return this.Equals(obj as ProductLicenseDkps);
        }


        /// <inheritdoc />
        public bool Equals(ProductLicenseDkps? other)
        {
            return Equals(this, other);
        }


        /// <summary>
        /// Determines whether the specified objects are equal.
        /// </summary>
        /// <param name="first">The first object to compare.</param>
        /// <param name="second">The second object to compare.</param>
        /// <returns><see langword="true" /> if the objects are considered equal, <see langword="false" /> otherwise. If both objects are <see langword="null" />, the value <see langword="true" /> is returned.</returns>
        /// <seealso cref="object.Equals(object, object)"/>
        [SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "Designed to gracefully handle null values.")]
        public static bool Equals(ProductLicenseDkps? first, ProductLicenseDkps? second)
        {
            if (ReferenceEquals(first, second))
                return true;

            if ((first is null) || (second is null))
                return false;

            // Compares the item sequences through the order-ignoring comparer, so order does not
            // matter.
            return itemsComparer.Equals(first, second);
        }
    }
}
