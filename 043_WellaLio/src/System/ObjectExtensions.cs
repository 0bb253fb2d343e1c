namespace System
{
    internal static class ObjectExtensions
    {
        /// <summary>
        /// Returns the value, or throws <see cref="ArgumentNullException"/> naming the parameter when it is null.
        /// </summary>
        public static T ThrowIfNull<T>(this T self, string paramName)
            => self ?? throw new ArgumentNullException(paramName);
    }
}
