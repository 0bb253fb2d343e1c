/*
 * Extension methods that copy the version from one versioned object onto a versionable one, and
 * compare two versioned objects by the values their GetVersion calls return.
 */
using CyroRex.Portos.Core.Models;
using System;


namespace CyroRex.Portos.Core.Models
{
    public static class IVersionableObjectExtensions
    {
        /// <summary>
        /// Returns self so the call can be chained. Only model is null-checked, and self is used
        /// directly.
        /// </summary>
        public static T SetVersionFrom<T>(this T self, IVersionedObject model) where T : IVersionableObject
        {
            if (model is null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            var value = model.GetVersion();

            self.SetVersion(value);
            return self;
        }


        /// <summary>
        /// For equal versions, IsNewerThan and IsOlderThan return false, while the OrEqual variants
        /// return true. Neither argument is null-checked in these comparisons.
        /// </summary>
        public static bool IsNewerThan(this IVersionedObject self, IVersionedObject other)
        {
            return self.GetVersion() > other.GetVersion();
        }

        public static bool IsNewerOrEqualThan(this IVersionedObject self, IVersionedObject other)
        {
            return self.GetVersion() >= other.GetVersion();
        }

        public static bool IsOlderThan(this IVersionedObject self, IVersionedObject other)
        {
            return self.GetVersion() < other.GetVersion();
        }

        public static bool IsOlderOrEqualThan(this IVersionedObject self, IVersionedObject other)
        {
            return self.GetVersion() <= other.GetVersion();
        }
    }
}
