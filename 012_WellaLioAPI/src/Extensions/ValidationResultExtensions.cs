/*
 * Converts a core validation result into DataAnnotations results, prefixing member names with
 * "memberName." when a member name is given.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using WellaLio.Core.Validation;
using WellaLio.Validation;
using ValidationResult = System.ComponentModel.DataAnnotations.ValidationResult;

namespace WellaLio.API.Extensions;

public static class ValidationResultExtensions
{
	/// <summary>
	/// This is an iterator, so the null check runs only when the results are first enumerated.
	/// </summary>
	public static IEnumerable<ValidationResult> ToValidationResults(this WellaLio.Core.Validation.ValidationResult self, string? memberName)
	{
		if (self is null) throw new ArgumentNullException(nameof(self));

		IEnumerable<IGrouping<string, MemberValidationFailure>> errorCodeGroups = self.Errors.GroupBy(e => e.Code);
		string memberPrefix = string.IsNullOrEmpty(memberName) ? string.Empty : $"{memberName}.";
		foreach (var errorCodeGroup in errorCodeGroups)
		{
			string errorCode = errorCodeGroup.Key;
			var items = errorCodeGroup;
			// Failures without a code yield one result each, while failures that share a code
			// merge into one result with the first failure's message. Example: code "X" on A and B
			// with member name "Order" gives one result naming "Order.A" and "Order.B".
			if (string.IsNullOrEmpty(errorCode))
			{
				foreach (MemberValidationFailure item in items)
				{
					string[] memberNames = new[] { $"{memberPrefix}{item.MemberName}" };
					ValidationResult validationResult = new(item.Message, memberNames);
					yield return validationResult;
				}
			}
			else
			{
				string message = items.First().Message;
				IEnumerable<string> memberNames = items.Select(i => $"{memberPrefix}{i.MemberName}");
				ValidationResult validationResult = new(message, memberNames);
				yield return validationResult;
			}
		}
	}
}
