/*
 * Feeds validation failures into error containers: failures are grouped by member name and each
 * group's messages are appended to that member's existing errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Validation.Extensions
{
    public static class ErrorsContainerExtensions
    {
        /// <summary>
        /// Adds a validation errors to container.
        /// </summary>
        /// <param name="self"></param>
        /// <param name="errors"></param>
        public static void AddErrors(this ErrorsContainer<string> self, IEnumerable<MemberValidationFailure> errors)
        {
            if (self == null)
                throw new ArgumentNullException(nameof(self));

            if (errors == null)
                throw new ArgumentNullException(nameof(errors));

            // Grouping gives one AddErrors call per member, so that member's changing and changed
            // callbacks fire once for the group instead of once per failure.
            foreach (var group in errors.GroupBy(f => f.MemberName))
            {
                var messages = group.Select(i => i.Message).ToArray();

                self.AddErrors(group.Key, messages);
            }
        }
        

        internal static void AddError<T>(this ErrorsContainer<T> self, string propertyName, T error)
        {
            if (error == null)
                throw new ArgumentNullException(nameof(error));


            // Wraps the single error in an array so the list-appending AddErrors can be reused.
            var errors = new[] { error };

            self.AddErrors(propertyName, errors);
        }
    }
}
