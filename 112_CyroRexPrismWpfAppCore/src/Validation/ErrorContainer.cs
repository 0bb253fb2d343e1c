/*
 * Holds a set of member validation errors, deduplicated by MemberValidationFailureComparer, and
 * lets callers add, clear and query them by member path. The add and clear methods return counts
 * so callers can tell whether anything changed. Queries copy the matches, so later changes do not
 * affect a returned collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace CyroRex.PrismWpfApp.Core.Validation
{
    internal sealed class ErrorContainer
    {
        /// <summary>
        /// Whether an error counts as a duplicate is decided by the comparer, not by reference
        /// equality.
        /// </summary>
        private readonly HashSet<IMemberValidationError> errors;

        public ErrorContainer()
        {
            errors = new HashSet<IMemberValidationError>(MemberValidationFailureComparer.Instance);
        }

        public int Count => errors.Count;

        public bool IsEmpty => Count == 0;

        public int ClearForMember(string memberPath)
        {
            // Uses ordinal string equality and returns how many errors were removed.
            return errors.RemoveWhere(i => i.MemberPath == memberPath);
        }

        public int ClearAll()
        {
            var count = errors.Count;
            errors.Clear();
            return count;
        }

        public bool Add(IMemberValidationError error)
        {
            return errors.Add(error);
        }

        public int Add(IReadOnlyCollection<IMemberValidationError> errors)
        {
            if (errors == null)
            {
                throw new ArgumentNullException(nameof(errors));
            }

            var added = 0;

            // Null entries are skipped, and duplicates are not counted, so the result can be less
            // than the input size.
            foreach(var e in errors)
            {
                if(e != null)
                {
                    if (this.errors.Add(e))
                    {
                        added++;
                    }
                }
            }

            return added;
        }

        public IReadOnlyCollection<string> GetAllMemberNames() => new ReadOnlyCollection<string>(errors.Select(i => i.MemberPath).Distinct().ToList());

        public IReadOnlyCollection<IMemberValidationError> GetAll(string memberPath = null)
        {
            // A null or empty path means every error, not just those with an empty path.
            return new ReadOnlyCollection<IMemberValidationError>(string.IsNullOrEmpty(memberPath) ? errors.ToArray() : errors.Where(i => i.MemberPath == memberPath).ToArray());
        }

        /// <summary>
        /// HashSet order is unspecified, so without a path the error returned is arbitrary.
        /// </summary>
        public IMemberValidationError FirstOrDefault(string memberPath = null) => string.IsNullOrEmpty(memberPath) ? errors.FirstOrDefault() : errors.FirstOrDefault(i => i.MemberPath == memberPath);
    }
}
