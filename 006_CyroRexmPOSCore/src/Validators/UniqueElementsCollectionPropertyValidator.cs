/*
 * Fails when a string collection contains duplicates, as judged by ContainsDuplicate. A null
 * property passes, so null is left to other rules.
 */
using System.Collections.Generic;

using FluentValidation.Validators;

using CyroRex.Collections.Extensions;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
	public sealed class UniqueElementsCollectionPropertyValidator : PropertyValidator
	{
		public UniqueElementsCollectionPropertyValidator()
			: base(ValidationMessages.DuplicateElements)
		{
		}

		protected sealed override bool IsValid(PropertyValidatorContext context)
		{
			if (context.PropertyValue is IEnumerable<string> keys)
			{
				return !keys.ContainsDuplicate();
			}
			else if (context.PropertyValue is null)
			{
				return true;
			}
			else
			{
				// Non-null values that are not IEnumerable<string>, such as a List<int>, throw
				// rather than fail.
				throw new System.InvalidOperationException($"{nameof(UniqueElementsCollectionPropertyValidator)} receives invalid property value.");
			}
		}
	}
}
