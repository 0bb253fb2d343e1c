/*
 * Copies a version number from one versionable object to another. SetVersionFrom reads the
 * source's version and hands it to SetVersion on the target, and throws if the source is null.
 */
using System;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.Extensions
{
    public static class IVersionableObjectExtensions
    {
        public static void SetVersionFrom(this IVersionableObject self, IVersionableObject model)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));

            var version = model.GetVersion();
            self.SetVersion(version);
        }

        public static void SetVersion(this IVersionableObject self, uint version)
        {
            self.SetVersion(version);
        }
    }
}
