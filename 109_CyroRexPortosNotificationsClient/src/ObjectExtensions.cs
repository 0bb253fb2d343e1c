using System;

namespace CyroRex.Portos.Notifications.Client
{
    internal static class ObjectExtensions
    {
        /// <summary>
        /// The value itself; a null value throws ArgumentNullException.
        /// </summary>
        public static T NotNull<T>(this T self) where T : class
            => self ?? throw new ArgumentNullException(nameof(self));
    }
}
