/*
 * Fails a string collection property when it contains a repeated element, as judged by the
 * ContainsDuplicate extension with the comparer chosen at construction.
 */
using System;
using System.Collections.Generic;

using FluentValidation;
using FluentValidation.Validators;

using CyroRex.Collections.Extensions;

namespace CyroRex.Portos.Core.Validators
{
	public sealed class UniqueElementsCollectionPropertyValidator<T, TProperty> : PropertyValidator<T, TProperty>
		where TProperty : IEnumerable<String>
	{
		private readonly IEqualityComparer<String> comparer;

		public override string Name { get; } = $"UniqueElementsCollectionPropertyValidator<{typeof(T)}, {typeof(TProperty)}>";

		/// <summary>
		/// Note that if no comparer is specified, the default one is StringComparer.Ordinal instead of StringComparer.Default.
		/// </summary>
		public UniqueElementsCollectionPropertyValidator(IEqualityComparer<String> comparer = null)
		{
			// Ordinal comparison is case-sensitive, so "a" and "A" count as different elements.
			// Pass StringComparer.OrdinalIgnoreCase to treat them as duplicates.
			this.comparer = comparer ?? StringComparer.Ordinal;
		}

		public override Boolean IsValid(ValidationContext<T> context, TProperty value)
		{
			return !value.ContainsDuplicate(comparer);
		}

		protected override string GetDefaultMessageTemplate(string errorCode)
		{
			return Resources.ValidationMessages.DuplicateElements;
		}
	}
}
