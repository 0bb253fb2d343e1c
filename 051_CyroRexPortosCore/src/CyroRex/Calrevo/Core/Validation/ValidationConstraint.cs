using System;

namespace CyroRex.Calrevo.Core.Validation
{
	/// <summary>
	/// Represents a validation constraint.
	/// </summary>
	public struct ValidationConstraint : IEquatable<ValidationConstraint>
	{
		private ValidationConstraint(string name, int value)
		{
			// Rejecting null or empty names keeps every constructed kind distinct from default,
			// whose Name is null and Value is 0.
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentException("Value can not be null or empty.", nameof(name));
			}
			Name = name;
			Value = value;

			// Registering here is what FromName, FromValue and TryParse search, so Required and
			// Unique can be found by name or number.
			if (this != default)
			{
				ValidationConstraints.Add(this);
			}
		}

		/// <summary>
		/// Gets variant name.
		/// </summary>
		/// <value>
		/// The variant name.
		/// </value>
		public string Name { get; }

		/// <summary>
		/// Gets variant value.
		/// </summary>
		/// <value>
		/// The variant value.
		/// </value>
		public int Value { get; }

		/// <summary>
		/// Gets a strongly typed variant based on the name.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public static ValidationConstraint FromName(string name)
		{
			var variant = ValidationConstraints.FindByName(name);

			if (variant is null)
			{
				throw new InvalidOperationException("Item with given name does not exist.");
			}

			// The lookup returns a nullable, which is unwrapped only after the null check.
			return variant.Value;
		}

		/// <summary>
		/// Gets a strongly typed variant based on the value.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static ValidationConstraint FromValue(int value)
		{
			var variant = ValidationConstraints.FindByValue(value);

			if (variant is null)
			{
				throw new InvalidOperationException("Item with given value does not exist.");
			}

			return variant.Value;
		}

		/// <summary>
		/// Attempts to parse the specified value to <see cref="ValidationConstraint"/>.
		/// </summary>
		/// <param name="nameOrValue">The name or the value to parse.</param>
		/// <param name="code">
		/// When this method returns <see langword="true"/>, contains the parsed <see cref="ValidationConstraint"/> value. If it is <see langword="false"/>, <see langword="default"/>.
		/// </param>
		/// <returns><see langword="true"/> when value is successfully parsed, otherwise <see langword="false"/>.</returns>
		public static bool TryParse(string nameOrValue, out ValidationConstraint? code)
		{
			code = ValidationConstraints.FindByName(nameOrValue);

			// The name is tried first, and the text is read as a number only when no name matches.
			// For example, "2" yields Unique unless a kind is named "2".
			if (code is null && int.TryParse(nameOrValue, out var value))
			{
				code = ValidationConstraints.FindByValue(value);
			}

			// On failure, code is left null rather than holding a default instance.
			return code.HasValue;
		}

		/// <summary>
		/// Returns a hash code for this structure.
		/// </summary>
		/// <returns>
		/// An integer that represents a hash code for the current structure.
		/// </returns>
		public override int GetHashCode()
		{
			var hash = new HashCode();

			// Ordinal hashing matches the ordinal name comparison in Equals, so equal kinds always
			// produce the same hash.
			hash.Add(Name, StringComparer.Ordinal);
			hash.Add(Value);

			return hash.ToHashCode();
		}

		/// <summary>
		/// Returns a value indicating whether the obtained object is equals to this one.
		/// </summary>
		/// <param name="obj">Object to test for equality.</param>
		/// <returns>
		/// <see langword="true"/> when the object is equal to this one, otherwise <see langword="false"/>.
		/// </returns>
		public override bool Equals(object obj)
		{
			// Null or any other type is never equal.
			if (obj is ValidationConstraint other)
			{
				return Equals(other);
			}
			return false;
		}

		/// <summary>
		/// Indicates whether the current object is equal to another object of the same type.
		/// </summary>
		/// <param name="other">An object to compare with this object.</param>
		/// <returns>
		/// <see langword="true" /> if the current object is equal to the <paramref name="other">other</paramref> parameter; otherwise, <see langword="false" />.
		/// </returns>
		public bool Equals(ValidationConstraint other)
		{
			// Overload resolution picks the static Equals(ValidationConstraint,
			// ValidationConstraint) here, not object.Equals, so no boxing occurs.
			return Equals(this, other);
		}

		/// <summary>
		/// Returns a value indicating whether the obtained structures are equal.
		/// </summary>
		/// <param name="first">First structure to compare.</param>
		/// <param name="second">Second structure to compare.</param>
		/// <returns><c>True</c> when the structures are equal, otherwise <c>false</c>.</returns>
		public static bool Equals(ValidationConstraint first, ValidationConstraint second)
		{
			// Both name and value must match, and names compare case-sensitively, so "required"
			// does not equal Required.
			return string.Equals(first.Name, second.Name, StringComparison.Ordinal)
				&& first.Value.Equals(second.Value);
		}

		/// <summary>
		/// The equality operator. Returns a value indicating whether the specified structures are equal.
		/// </summary>
		/// <param name="first">First structure to compare.</param>
		/// <param name="second">Second structure to compare.</param>
		/// <returns><c>True</c> when the structures are equal, otherwise <c>false</c>.</returns>
		public static bool operator ==(ValidationConstraint first, ValidationConstraint second) => Equals(first, second);

		/// <summary>
		/// The inequality operator. Returns a value indicating whether the specified structures are equal.
		/// </summary>
		/// <param name="first">First structure to compare.</param>
		/// <param name="second">Second structure to compare.</param>
		/// <returns><c>False</c> when the structures are equal, otherwise <c>true</c>.</returns>
		public static bool operator !=(ValidationConstraint first, ValidationConstraint second) => !(first == second);

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>A string that represents the current object.</returns>
		public override string ToString()
		{
			// For a default instance this returns null.
			return Name;
		}

		/// <summary>
		/// Gets required constraint.
		/// </summary>
		/// <value>
		/// The required constraint.
		/// </value>
		public static readonly ValidationConstraint Required = new ValidationConstraint(nameof(Required), 1);

		/// <summary>
		/// Gets unique constraint.
		/// </summary>
		/// <value>
		/// The unique constraint.
		/// </value>
		public static readonly ValidationConstraint Unique = new ValidationConstraint(nameof(Unique), 2);
	}
}
