using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace CyroRex.Calrevo.Core.Validation
{
	/// <summary>
	/// The <see cref="ValidationConstraint"/> kinds, registered as they are constructed, found by name or value.
	/// </summary>
	internal static class ValidationConstraints
	{
		private static readonly List<ValidationConstraint> items = new List<ValidationConstraint>();

		/// <summary>
		/// Looking a kind up first constructs the declared kinds, so that all of them are registered.
		/// </summary>
		static ValidationConstraints()
		{
			RuntimeHelpers.RunClassConstructor(typeof(ValidationConstraint).TypeHandle);
		}

		public static void Add(ValidationConstraint constraint)
		{
			lock (items)
			{
				items.Add(constraint);
			}
		}

		public static ValidationConstraint? FindByName(string name)
		{
			lock (items)
			{
				return items.Find(i => string.Equals(i.Name, name, StringComparison.Ordinal)) is var found && found != default ? found : null;
			}
		}

		public static ValidationConstraint? FindByValue(int value)
		{
			lock (items)
			{
				return items.Find(i => i.Value == value) is var found && found != default ? found : null;
			}
		}
	}
}
