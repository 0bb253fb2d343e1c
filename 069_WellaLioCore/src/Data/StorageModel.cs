namespace WellaLio.Core.Data {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text.RegularExpressions;
	using WellaLio.Core.Extensions;

	/// <summary>
	/// Represents a cash register storage model.
	/// </summary>
	/// <example>"CHDU_SK", "CHDU_LITE", "CHDU_LITE_TEST"</example>
	public sealed class StorageModel :
		IEquatable<StorageModel>
	{
		/// <summary>
		/// The constructor is private, so only the built-in models added through Add exist; parsing
		/// never creates new instances.
		/// </summary>
		private StorageModel(int value, string name) {
			Validate(value, name);
			Value = value;
			Name = name;
		}

		/// <summary>
		/// Gets a parsed integer value of <see cref="StorageModel"/>.
		/// </summary>
		public int Value { get; }

		/// <summary>
		/// Gets a parsed name of <see cref="StorageModel"/>.
		/// </summary>
		public string Name { get; }

		/// <summary>
		/// This set must be declared before the static model fields: static initializers run in
		/// textual order, and Add would otherwise hit a null set.
		/// </summary>
		private static HashSet<StorageModel> Values { get; } = new HashSet<StorageModel>();

		/// <summary>
		/// Each built-in model registers itself in Values as it is created, which is what
		/// FromString, FromInt32 and TryParse search.
		/// </summary>
		private static readonly StorageModel chduSk = Add(0, "CHDU_SK");

		private static readonly StorageModel chduLite = Add(1, "CHDU_LITE");

		/// <summary>
		/// <see cref="StorageModel"/> with <see cref="Value"/> 0 and <see cref="Name"/> CHDU_SK.
		/// </summary>
		public static StorageModel ChduSk => chduSk;

		/// <summary>
		/// <see cref="StorageModel"/> with <see cref="Value"/> 1 and <see cref="Name"/> CHDU_LITE.
		/// </summary>
		public static StorageModel ChduLite => chduLite;

		/// <summary>
		/// Checks if the provided value is a valid model name.
		/// </summary>
		/// <param name="value">The model name to check.</param>
		/// <returns><see langword="true"/> if the value is a valid model name; otherwise <see langword="false"/>.</returns>
		private static bool IsValid(string value) => value != null && Regex.IsMatch(value, "CHDU_[0-9A-Z]+(_[0-9A-Z]+)?");

		/// <inheritdoc/>
		public override string ToString() => Name;

		/// <summary>
		/// Checks if value is in valid range and value is a valid model name.
		/// </summary>
		private static void Validate(int value, string name) {
			// Negative values are rejected before the name check, so a bad value and bad name
			// together report the value.
			if (value < 0) {
				throw new ArgumentOutOfRangeException(nameof(value), "Value cannot be negative.");
			} else if (!IsValid(name)) {
				throw new ArgumentException(message: "Value " + name + " cannot identify " + typeof(StorageModel).FullName, paramName: nameof(name));
			}
		}

		/// <summary>
		/// Retrieves all built-in models.
		/// </summary>
		/// <returns>
		/// A reference to the <see cref="IEnumerable{T}"/>.
		/// </returns>
		public static IEnumerable<StorageModel> GetValues() => Values.ToReadOnlyCollection();

		/// <summary>
		/// Converts a <see cref="string"/> to a <see cref="StorageModel"/>
		/// </summary>
		/// <param name="value">Name of a predefined value such as <see cref="ChduSk"/>.</param>
		/// <returns>A <see cref="StorageModel"/>.</returns>
		public static explicit operator StorageModel(string value) {
			return FromString(value);
		}

		/// <summary>
		/// Converts a <see cref="int"/> to a <see cref="StorageModel"/>.
		/// </summary>
		/// <param name="value">Integer value of a predefined model.</param>
		/// <returns>A <see cref="StorageModel"/>.</returns>
		public static explicit operator StorageModel(int value) {
			return FromInt32(value);
		}

		/// <summary>
		/// Converts a nullable <see cref="int"/> to a <see cref="StorageModel"/>.
		/// </summary>
		/// <param name="value">Integer value of a predefined model, or <c>null</c>.</param>
		/// <returns>A <see cref="StorageModel"/>.</returns>
		public static explicit operator StorageModel(int? value) {
			// A null int maps to a null model instead of throwing; a known-but-unregistered value
			// still throws.
			if (!value.HasValue) return null;
			return FromInt32(value.Value);
		}

		/// <summary>
		/// Converts a <see cref="string"/> to a <see cref="StorageModel"/>.
		/// </summary>
		public static StorageModel FromString(string name) {
			// Lookup is exact and case-sensitive; "chdu_sk" does not match CHDU_SK.
			var result = Values.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.Ordinal));
			if (result == null) {
				throw new ArgumentOutOfRangeException(nameof(name), "Value is not known or unrecognized");
			}

			return result;
		}

		/// <summary>
		/// Converts a <see cref="int"/> to a <see cref="StorageModel"/>.
		/// </summary>
		public static StorageModel FromInt32(int value) {
			var result = Values.FirstOrDefault(x => x.Value == value);
			if (result == null) {
				throw new ArgumentOutOfRangeException(nameof(value), "Value is not known or unrecognized");
			}

			return result;
		}

		/// <summary>
		/// Parses specified value to a <see cref="StorageModel"/>.
		/// </summary>
		/// <param name="value">The object to parse.</param>
		/// <param name="storageModel">A predefined <see cref="StorageModel"/> if <paramref name="value"/> is a 
		/// valid value such as <see cref="ChduSk"/>; otherwise null.</param>
		/// <returns>A <see langword="true"/> if value is a valid storage model; otherwise <see langword="false"/>.</returns>
		public static bool TryParse(string value, out StorageModel storageModel) {
			// Unlike FromString, this never throws; an unknown or null name yields false with a
			// null model.
			storageModel = Values.FirstOrDefault(x => string.Equals(x.Name, value, StringComparison.Ordinal));
			return storageModel != null;
		}

		/// <summary>
		/// Validation runs in the constructor before the model is added, so an invalid built-in
		/// fails type initialisation.
		/// </summary>
		private static StorageModel Add(int value, string name) {
			var model = new StorageModel(value, name);
			Values.Add(model);
			return model;
		}

		/// <inheritdoc/>
		public override int GetHashCode() {
			unchecked // Overflow is fine, just wrap
			{
				// FNV-style mixing of value and name in an unchecked block, so wrapping on
				// multiplication is intended and never throws.
				int hashCode = (int)2166136261;
				hashCode = (hashCode * 16777619) ^ Value.GetHashCode();
				hashCode = (hashCode * 16777619) ^ (Name?.GetHashCode() ?? 0);
				return hashCode;
			}
		}

		/// <inheritdoc/>
		public override bool Equals(object obj) => Equals(obj as StorageModel);

		/// <inheritdoc cref="IEquatable{StorageModel}.Equals(StorageModel)"/>
		public bool Equals(StorageModel other) => Equals(this, other);

		/// <inheritdoc cref="IEquatable{StorageModel}.Equals(StorageModel)"/>
		public static bool Equals(StorageModel first, StorageModel second) {
			// If both are null, or both are same instance, return true.
			if (ReferenceEquals(first, second)) return true;

			// If one is null, but not both, return false.
			if (ReferenceEquals(first, null) || ReferenceEquals(second, null)) return false;

			// Return true if the fields match:
			return first.Value == second.Value && string.Equals(first.Name, second.Name, StringComparison.Ordinal);
		}

		/// <inheritdoc cref="Equals(StorageModel, StorageModel)"/>
		public static bool operator ==(StorageModel first, StorageModel second) {
			return Equals(first, second);
		}

		/// <inheritdoc cref="Equals(StorageModel, StorageModel)"/>
		public static bool operator !=(StorageModel first, StorageModel second) {
			return !Equals(first, second);
		}
	}
}
