/*
 * Specializes Text for organization unit names and adds a length rule of 1 to 1024 characters,
 * checked after the base constructor has run.
 */
using System;

namespace WellaLio.Core.Data {
	public sealed class IdentityOrganizationUnitName : Text {
		#region Fields

		public const short MinLength = 1;
		public const short MaxLength = 1024;

		#endregion

		#region Constructors

		public IdentityOrganizationUnitName(string name) : base(name) {
			// C# runs base(name) before this body, so the check happens after Text has handled the
			// name. A null name or a 1025-character name throws ArgumentException here, unless the
			// base constructor throws first.
			Validate(name);
		}

		#endregion

		#region Validators

		private static void Validate(string value) {
			if (!IsValid(value)) {
				throw new ArgumentException($"Value is invalid {nameof(IdentityOrganizationUnitName)}.", nameof(value));
			}
		}

		/// <summary>
		/// Determines whether instance of <see cref="string"/> has a valid <see cref="IdentityOrganizationUnitName"/>.
		/// </summary>
		public static bool IsValid(string value) {
			return (value != null) && (MinLength <= value.Length) && (value.Length <= MaxLength);
		}

		#endregion

		#region Converters

		public static implicit operator IdentityOrganizationUnitName(string name) {
			return name == null ? null : new IdentityOrganizationUnitName(name);
		}

		public static implicit operator string(IdentityOrganizationUnitName name) {
			// Reads the inherited Value, and a null instance converts to null.
			return name?.Value;
		}

		#endregion
	}
}
