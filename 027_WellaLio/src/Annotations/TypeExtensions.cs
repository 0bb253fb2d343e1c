using System;
using System.Diagnostics.CodeAnalysis;

namespace Annotations
{
	/// <summary>
	/// Defines some <see cref="Type"/> extension methods.
	/// </summary>
	internal static class TypeExtensions
	{
		#region Public Methods
		
		/// <summary>
		/// Returns a value indicating whether the System.Type instance is a reference type or a nullable value type.
		/// </summary>
		/// <param name="this">a System.Type instance.</param>
		/// <returns>true if the System.Type instance is a reference type or a nullable value type. Otherwise, false.</returns>
		public static bool IsReferenceOrNullable(this Type @this) {
			// Every class, interface or array type can hold null, so it returns true without
			// further checks.
			if (!@this.IsValueType) {
				return true;
			}
			// GetUnderlyingType returns non-null only for a closed Nullable<T>, so int? passes but
			// int does not.
			if (Nullable.GetUnderlyingType(@this) != default(Type)) {
				return true;
			}
			return false;
		}
		
		#endregion
	}
	
}
