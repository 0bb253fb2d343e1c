/*
 * A hash set of right names with ordinal, case-sensitive membership, whose equality and hash are
 * defined by contents rather than by reference, so two sets holding the same names in any order
 * are equal and hash alike.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.Data;

namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// Collection of strings for storing user rights.
    /// Provides collection's deep cloning.
    /// </summary>
    public class UserRights :
        HashSet<String>,
        IReadOnlyUserRights,
        IEquatable<UserRights>,
        IDeepCloneable<UserRights>
    {
        /// <summary>
        /// Here it is used for item hashing in GetHashCode; membership uses the comparer passed to
        /// the base constructor.
        /// </summary>
        internal static IEqualityComparer<String> ItemComparer = StringComparer.Ordinal;

        public UserRights()
            : this(Enumerable.Empty<String>()) { }

        public UserRights(IEnumerable<String> items)
            : base(items, StringComparer.Ordinal) { }

        public UserRights(UserRights rights)
            : this(GetItems(rights)) { }

        public override Int32 GetHashCode()
        {
            var hashCode = 0;

            foreach (var item in this) {
                // XOR makes the result independent of enumeration order: {"a","b"} and {"b","a"}
                // produce the same value, and a null member adds 0.
                hashCode ^= item == null ? 0 : ItemComparer.GetHashCode(item);
            }

            return hashCode;
        }

        public override Boolean Equals(Object obj)
        {
            return Equals(obj as UserRights);
        }

        public Boolean Equals(UserRights other)
        {
            return Equals(this, other);
        }

        public static Boolean Equals(UserRights first, UserRights second)
        {
            if (ReferenceEquals(first, second)) {
                return true;
            }

            // ReferenceEquals above already made two nulls equal; one null is unequal, and
            // SetEquals compares members ignoring order.
            return first != null
                && second != null
                && first.SetEquals(second);
        }

        private static IEnumerable<String> GetItems(UserRights rights)
        {
            // Running inside the constructor chain, this makes a null argument fail before the
            // base set is built.
            if (rights == null) {
                throw new ArgumentNullException(nameof(rights));
            }

            return rights.AsEnumerable();
        }

        public UserRights DeepClone()
        {
            return new UserRights(this);
        }

        Object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }
    }
}
