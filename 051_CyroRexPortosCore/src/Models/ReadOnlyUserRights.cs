/*
 * Holds a private set of right names behind a read-only surface: each constructor builds or clones
 * its own UserRights, so no caller keeps a reference to the stored set, and counting, lookup,
 * equality and hashing are handed to that set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using CyroRex.Data;

namespace CyroRex.Portos.Core.Models
{

    /// <summary>
    /// Read-only user's rights container.
    /// Provides collection's deep cloning.
    /// </summary>
    public sealed class ReadOnlyUserRights :
        IReadOnlyUserRights,
        IEquatable<ReadOnlyUserRights>,
        IDeepCloneable<ReadOnlyUserRights>
    {
        private readonly UserRights items;

        public ReadOnlyUserRights()
            : this(Enumerable.Empty<string>()) { }

        public ReadOnlyUserRights(IEnumerable<string> items)
        {
            // Items go into a new ordinal, case-sensitive set, so "Admin" given twice becomes one
            // entry while "admin" stays a separate one.
            this.items = new UserRights(items);
        }

        public ReadOnlyUserRights(UserRights rights)
        {
            if (rights == null) {
                throw new ArgumentNullException(nameof(rights));
            }

            // Cloning here means later changes to the caller's set never show through this
            // wrapper.
            items = rights.DeepClone();
        }

        public Int32 Count
        {
            get { return items.Count; }
        }

        [PublicAPI]
        public Boolean Contains(String right)
        {
            return items.Contains(right);
        }

        public override Int32 GetHashCode()
        {
            return items.GetHashCode();
        }

        public override Boolean Equals(Object obj)
        {
            return Equals(obj as ReadOnlyUserRights);
        }

        public Boolean Equals(ReadOnlyUserRights other)
        {
            return Equals(this, other);
        }

        [PublicAPI]
        public static Boolean Equals(ReadOnlyUserRights first, ReadOnlyUserRights second)
        {
            // The null-conditional access lets two null wrappers compare equal and a null against
            // a non-null compare unequal; otherwise the sets are compared without regard to order.
            return UserRights.Equals(first?.items, second?.items);
        }

        public IEnumerator<String> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public ReadOnlyUserRights DeepClone()
        {
            // This goes through the enumerable constructor, copying the current items into a fresh
            // set.
            return new ReadOnlyUserRights(this);
        }

        Object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }
    }
}
