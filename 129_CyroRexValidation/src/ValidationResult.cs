/*
 * Immutable outcome of validation: a summary message plus a read-only copy of member failures,
 * where zero failures means valid. A shared Success instance with an empty message stands for the
 * valid case. Create returns Success instead of allocating a new result when there are no
 * failures. ToString groups failures by member and renders one line per member, optionally
 * prefixing each message with its code.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using CyroRex.Common.Helpers;
using CyroRex.Validation.Extensions;

namespace CyroRex.Validation
{
    /// <summary>
    /// Contains the results of a validation.
    /// This class is thread safe.
    /// </summary>
    public sealed class ValidationResult
    {
        /// <summary>
        /// Message given to results built from failures alone; ValidationException reuses it as its
        /// own message.
        /// </summary>
        private const string defaultErrorMessage = "Validation failed";
        private readonly ReadOnlyCollection<MemberValidationFailure> errors;


        static ValidationResult()
        {
            // Built once in the static constructor, so every caller shares the same valid
            // instance.
            Success = CreateSuccess();
        }


        /// <summary>
        /// Creates a validation result
        /// </summary>
        public ValidationResult(string message)
            : this(message, new List<MemberValidationFailure>())
        {
        }


        /// <summary>
        /// Creates a validation result
        /// </summary>
        /// <param name="errors">The validation errors</param>
        public ValidationResult(IEnumerable<MemberValidationFailure> errors)
            : this(defaultErrorMessage, errors)
        {
        }


        /// <summary>
        /// Creates a validation result
        /// </summary>
        /// <param name="message">Validation failure short description message</param>
        /// <param name="errors">The validation errors</param>
        public ValidationResult(string message, IEnumerable<MemberValidationFailure> errors)
        {
            if (errors == null)
                throw new ArgumentNullException(nameof(errors));


            Message = message;
            // ToList copies the input, so later changes to the caller's sequence do not alter this
            // result.
            this.errors = new ReadOnlyCollection<MemberValidationFailure>(errors.ToList());
        }


        /// <summary>
        /// Summary of the message which is kind of what went wrong
        /// </summary>
        /// <value>Validation failure reason</value>
        public string Message { get; }


        public IEnumerable<MemberValidationFailure> Errors => errors;


        /// <summary>
        /// Validity depends only on the failure count, so a result built from a message alone is
        /// still valid.
        /// </summary>
        public bool IsValid => errors.Count == 0;


        public bool HasErrors => !IsValid;



        #region Helpers

        internal IEnumerable<MemberValidationFailure> GetMemberErrors(string memberName) 
            => Errors.Where(m => m.MemberName == memberName);


        internal ValidationResult GetMemberValidationResult(string memberName)
            => Create(GetMemberErrors(memberName));

        #endregion


        #region Success

        /// <summary>
        /// Success result
        /// </summary>
        public static ValidationResult Success { get; }


        private static ValidationResult CreateSuccess()
        {
            var emptyErrors = new ReadOnlyCollection<MemberValidationFailure>(Array.Empty<MemberValidationFailure>());

            return new ValidationResult(string.Empty, emptyErrors);
        }


        public static ValidationResult Create(IEnumerable<MemberValidationFailure> errors)
        {
            if (errors == null)
                throw new ArgumentNullException(nameof(errors));

            // Count() enumerates the sequence here, and the constructor's ToList enumerates it
            // again, so a lazily computed sequence runs twice.
            if (errors.Count() > 0)
                return new ValidationResult(errors);

            return Success;
        }


        public IEnumerable<string> GetErrors(string memberName)
        {
            // Matches MemberName exactly with ordinal, case-sensitive comparison; code-only
            // failures contribute a null message.
            return Errors.Where(e => e.MemberName == memberName).Select(e => e.Message).ToArray();
        }

        #endregion



        public override string ToString()
        {
            return ToString(includeErrorCodes: false);
        }


        public string ToString(bool includeErrorCodes)
        {
            // Example: failures Name/"Required", Name/"Too long" and Age/"Negative" give "Name:
            // Required, Too long", then "Age: Negative" on the next line; groups keep first-seen
            // order.
            return Errors
                .GroupBy(i => i.MemberName)
                .Select(e => ToString(e.Key, e, includeErrorCodes))
                .Join(Environment.NewLine);
        }


        private static string ToString(string memberName, IEnumerable<MemberValidationFailure> errors, bool includeErrorCodes)
        {
            var sb = new StringBuilder();
            var memberErrors = errors.Select(error => ToString(error, includeErrorCodes)).Join(", ");

            sb.Append(memberName + ": " + memberErrors);

            return sb.ToString();
        }


        private static string ToString(MemberValidationFailure error, bool includeErrorCodes)
        {
            var sb = new StringBuilder();

            // With codes enabled, code E1 with message Required renders as "(E1) Required"; a
            // code-only failure renders as the code followed by a trailing space.
            if (includeErrorCodes && error.Code != null)
                sb.Append("(" + error.Code + ") ");

            sb.Append(error.Message ?? "");


            return sb.ToString();
        }
    }
}
