/*
 * Wraps a string that is never null or empty. Equality and hashing use its exact characters,
 * ordering uses the invariant culture, and it converts back to string implicitly.
 */
using System;
using System.Globalization;

namespace EscPosRendering
{
	internal sealed class NonEmptyText : IComparable<NonEmptyText>, IEquatable<NonEmptyText>, IDeepCloneable<NonEmptyText>, IDeepCloneable, ICloneable
	{
		private readonly string value;

		public NonEmptyText(string value)
		{
			if (string.IsNullOrEmpty(value))
				throw new ArgumentNullException(nameof(value));

			this.value = value;
		}

		public override int GetHashCode()
		{
			unchecked
			{
				return (this.value?.GetHashCode() ?? 0);
			}
		}

		public override bool Equals(object obj)
		{
			return this.Equals(obj as NonEmptyText);
		}

		public bool Equals(NonEmptyText other)
		{
			if (ReferenceEquals(this, other))
			{
				return true;
			}

			// Equality is ordinal and case-sensitive, consistent with the string hash code used
			// above.
			return other != null && string.Equals(this.value, other.value, StringComparison.Ordinal);
		}

		public int CompareTo(NonEmptyText other)
		{
			return string.Compare(this.value, other?.value, false, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The implicit string conversion turns this instance into its value, so the copy passes
		/// the same non-empty check.
		/// </summary>
		public NonEmptyText DeepClone() => new NonEmptyText(this);

		public object Clone() => this.DeepClone();

		object IDeepCloneable.DeepClone() => this.DeepClone();

		public static implicit operator string(NonEmptyText nonEmptyText)
		{
			if (nonEmptyText == null)
				return null;

			return nonEmptyText.value;
		}

		public override string ToString()
		{
			return this.value;
		}
	}
}
