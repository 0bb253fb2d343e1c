/*
 * Wraps a positive int as an index table version. Every construction from an int goes through
 * Validate, so values below 1 throw ArgumentOutOfRangeException, while TryParse reports them as
 * false instead. Comparison, equality, hashing and text form all act on the wrapped int. Implicit
 * conversions let ints and versions be used interchangeably.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace WellaLio.StorageManagement.Migrations.Domain
{
    [DebuggerDisplay("{value}")]
    public readonly partial struct IndexTableVersion : IEquatable<IndexTableVersion> , IComparable , IComparable<IndexTableVersion>
    {
        /// <summary>
        /// A default instance holds 0, a value that no int-taking constructor accepts.
        /// </summary>
        private readonly int value;

        /// <summary>
        /// Copies the value directly without calling Validate.
        /// </summary>
        public IndexTableVersion(IndexTableVersion version)
        {
            value = version.value;
        }

        public IndexTableVersion(int version)
        {
            Validate(version);
            value = version;
        }

        public static bool IsValid(int version) => version >= 1;

        private static void Validate(int version)
        {
            if (!IsValid(version))
            {
                throw new ArgumentOutOfRangeException(nameof(version));
            }
        }
    }

    partial struct IndexTableVersion
    {
        public static readonly IndexTableVersion Version1 = new IndexTableVersion(1);

        public static readonly IndexTableVersion Version2 = new IndexTableVersion(2);
    }

    partial struct IndexTableVersion
    {
        /// <summary>
        /// Parses with the int.TryParse defaults, then applies IsValid before constructing. For
        /// example, "2" yields version 2, while "0", "-1" or "abc" return false along with the
        /// default instance.
        /// </summary>
        public static bool TryParse(string s, out IndexTableVersion indexTableVersion)
        {
            if (int.TryParse(s, out var version) && IsValid(version))
            {
                indexTableVersion = new IndexTableVersion(version);

                return true;
            }

            indexTableVersion = default;

            return false;
        }
    }

    partial struct IndexTableVersion
    {
        /// <summary>
        /// Creates IndexTableVersion from int value.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown if <paramref name="value"/> is less than 1.</exception>
        public static IndexTableVersion FromInt32(int value) => new IndexTableVersion(value);

        public int ToInt32() => value;
    }

    partial struct IndexTableVersion
    {
        /// <summary>
        /// Hashes exactly like the wrapped int, which matches equality comparing only that int.
        /// </summary>
        public override int GetHashCode() => value.GetHashCode();

        public override bool Equals(object obj) => obj is IndexTableVersion other && Equals(other);

        public bool Equals(IndexTableVersion other) => Equals(this , other);

        public static bool Equals(IndexTableVersion x, IndexTableVersion y) => x.value == y.value;

        public static bool operator ==(IndexTableVersion x, IndexTableVersion y) => Equals(x, y);

        public static bool operator !=(IndexTableVersion x, IndexTableVersion y) => !Equals(x, y);
    }

    partial struct IndexTableVersion
    {
        /// <summary>
        /// A null argument, or any other type, fails the pattern match and throws
        /// ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is IndexTableVersion version)
            {
                return CompareTo(version);
            }

            throw new ArgumentException($"Object is not {nameof(IndexTableVersion)}." , nameof(obj));
        }

        /// <summary>
        /// Orders by the raw int, so Version1 sorts before Version2.
        /// </summary>
        public int CompareTo(IndexTableVersion other) => value.CompareTo(other.value);

        public static bool operator <(IndexTableVersion left, IndexTableVersion right) => left.CompareTo(right) < 0;

        public static bool operator <=(IndexTableVersion left, IndexTableVersion right) => left.CompareTo(right) <= 0;

        public static bool operator >(IndexTableVersion left, IndexTableVersion right) => left.CompareTo(right) > 0;

        public static bool operator >=(IndexTableVersion left, IndexTableVersion right) => left.CompareTo(right) >= 0;
    }

    partial struct IndexTableVersion
    {
        /// <summary>
        /// Goes through the validating constructor, so assigning 0 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static implicit operator IndexTableVersion(int value) => new IndexTableVersion(value);

        public static implicit operator int(IndexTableVersion version) => version.value;
    }

    partial struct IndexTableVersion
    {
        /// <summary>
        /// Formats with the invariant culture, so the text does not vary with the current culture
        /// settings.
        /// </summary>
        public override string ToString() => value.ToString(CultureInfo.InvariantCulture);
    }
}
