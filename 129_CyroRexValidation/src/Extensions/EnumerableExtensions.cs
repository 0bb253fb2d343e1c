/*
 * Adds a Join extension that concatenates a string sequence with a separator, used when
 * ValidationResult renders its failures as text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Validation.Extensions
{
    internal static class EnumerableExtensions
    {
        public static string Join(this IEnumerable<string> self, string separator)
        {
            if (self == null)
                throw new ArgumentNullException(nameof(self));

            var values = self.ToArray();

            return string.Join(separator, values);
        }
    }
}
