using System.Diagnostics.CodeAnalysis;

namespace Prism.Common
{
    /// <summary>
    /// MVVM Helpers.
    /// </summary>
    public static class MvvmHelpersEx
    {
        /// <summary>
        /// Tries to get implementer of <typeparamref name="T"/>. Only checks for instance. DO NOT RUN IN BACKGROUND THREAD since it does conpnent check.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <param name="implementer">The implementer or null.</param>
        /// <returns>True if implementer is not null otherwise false.</returns>
        public static bool TryGetImplementerFromViewOrViewModel<T>(this object? view, [NotNullWhen(true)] out T? implementer)
          where T : class
        {
            // A null view yields a null implementer instead of being passed on; the lookup touches
            // the view, so it must run on the UI thread.
            implementer = view is not null ? MvvmHelpers.GetImplementerFromViewOrViewModel<T>(view) : default;
            return implementer is not null;
        }
    }
}
