/*
 * Immutable outcome of a validation: an optional message plus a snapshot of
 * MemberValidationFailure entries, valid exactly when there are none. Create returns the shared
 * Success instance for an empty sequence and otherwise a result with the default message. Errors
 * can be filtered per member, either as failures or as their messages, and ToString renders them
 * grouped by member.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using WellaLio.Core.Extensions;

namespace WellaLio.Core.Validation
{
	public sealed class ValidationResult
	{
		private static readonly ValidationResult success = new ValidationResult();

		private const string emptyMessageDefaultValue = @"Validation failed";

		private readonly ReadOnlyCollection<MemberValidationFailure> errors;
		private readonly string message;

		/// <summary>
		/// Uses an empty message, unlike the errors-only overload, which falls back to the default
		/// text.
		/// </summary>
		public ValidationResult()
			: this(string.Empty, Enumerable.Empty<MemberValidationFailure>())
		{
		}

		public ValidationResult(IEnumerable<MemberValidationFailure> errors)
			: this(ValidationResult.emptyMessageDefaultValue, errors)
		{
		}

		public ValidationResult(string message, IEnumerable<MemberValidationFailure> errors)
		{
			if (errors == null)
			{
				throw new ArgumentNullException(nameof(errors));
			}

			this.message = message;
			// Copies the sequence into a list, so later changes to the caller's collection do not
			// show up here.
			this.errors = new ReadOnlyCollection<MemberValidationFailure>(errors.ToList());
		}

		public string Message
		{
			get
			{
				return this.message;
			}
		}

		public IEnumerable<MemberValidationFailure> Errors
		{
			get
			{
				return this.errors;
			}
		}

		public bool IsValid
		{
			get
			{
				return this.errors.Count == 0;
			}
		}

		public bool HasErrors
		{
			get
			{
				return !this.IsValid;
			}
		}

		internal IEnumerable<MemberValidationFailure> GetErrorsForMember(string memberName)
		{
			// Lazy: the filter runs on each enumeration, whereas GetMemberErrorMessages copies its
			// result into an array.
			return this.Errors.Where(p => p.MemberName == memberName);
		}

		public IEnumerable<string> GetMemberErrorMessages(string memberName)
		{
			return (from e in this.Errors
					where e.MemberName == memberName
					select e.Message).ToArray();
		}

		internal ValidationResult CreateForMember(string memberName)
		{
			// Returns Success when the member has no errors.
			return ValidationResult.Create(this.GetErrorsForMember(memberName));
		}

		public static ValidationResult Success
		{
			get { return success; }
		}

		public static ValidationResult Create(IEnumerable<MemberValidationFailure> errors)
		{
			if (errors == null)
			{
				throw new ArgumentNullException(nameof(errors));
			}

			if (!errors.Any())
			{
				return ValidationResult.Success;
			}

			return new ValidationResult(errors);
		}

		public override string ToString()
		{
			return this.ToString(false);
		}

		public string ToString(bool includeErrorCodes)
		{
			// GroupBy keeps the groups in the order in which each member first appears, so the
			// output follows the original error order.
			return Errors
				.GroupBy(e => e.MemberName)
				.Select(g => ValidationResult.FormatMemberErrors(g.Key, g, includeErrorCodes))
				.Join(Environment.NewLine);
		}

		private static string FormatMemberErrors(string memberName,
			IEnumerable<MemberValidationFailure> errors, bool includeErrorCodes)
		{
			StringBuilder stringBuilder = new StringBuilder();
			string formatedErrors = (from error in errors
									 select ValidationResult.FormatErrorMessage(error, includeErrorCodes)).Join(", ");
			stringBuilder.Append(memberName + " - " + formatedErrors);
			return stringBuilder.ToString();
		}

		private static string FormatErrorMessage(MemberValidationFailure error, bool includeErrorCodes)
		{
			var stringBuilder = new StringBuilder();
			// With code 'C1' and message 'Too long', the result is '[C1]Too long' when codes are
			// requested. Otherwise, or when there is no code, the result is just 'Too long', and a
			// null message becomes 'Validation failed'.
			if (includeErrorCodes && error.Code != null)
			{
				stringBuilder.Append(@"[" + error.Code + @"]");
			}
			stringBuilder.Append(error.Message ?? @"Validation failed");
			return stringBuilder.ToString();
		}
	}
}
