/*
 * Value key pairing an origin UUID with a UUID, compared and hashed without regard to case.
 */
using System;

namespace Commands
{
    internal sealed class Request : IEquatable<Request>
    {
        private readonly string originUUID;
        private readonly string uuid;

        internal Request(string originUUID, string uuid)
        {
            this.originUUID = originUUID;
            this.uuid = uuid;
        }

        public string OriginUUID => this.originUUID;

        public string UUID => this.uuid;

        public override bool Equals(object obj)
        {
            return this.Equals(obj as Request);
        }

        public bool Equals(Request other)
        {
            return AreEqual(this, other);
        }

        /// <summary>
        /// Both UUIDs compare ordinally, ignoring case, so ("AB", "x") equals ("ab", "X"). Two null
        /// references are equal, while exactly one null is not.
        /// </summary>
        public static bool AreEqual(Request left, Request right)
        {
            if (ReferenceEquals(left, right))
            {
                return true;
            }

            if (left is null || right is null)
            {
                return false;
            }

            return StringComparer.OrdinalIgnoreCase.Equals(left.OriginUUID, right.OriginUUID) &&
                   StringComparer.OrdinalIgnoreCase.Equals(left.UUID, right.UUID);
        }

        /// <summary>
        /// Uses the same case-insensitive comparer as AreEqual, so keys that compare equal, like
        /// the pair above, also get the same hash code.
        /// </summary>
        public override int GetHashCode()
        {
            HashCode hashCode = new HashCode();
            hashCode.Add(this.OriginUUID, StringComparer.OrdinalIgnoreCase);
            hashCode.Add(this.UUID, StringComparer.OrdinalIgnoreCase);
            return hashCode.ToHashCode();
        }
    }
}
