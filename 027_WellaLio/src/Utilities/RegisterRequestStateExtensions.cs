/*
 * Treats Processed, Canceled and Faulted as final register request states; any other state counts
 * as not final.
 */
namespace Utilities
{
    internal static class RegisterRequestStateExtensions
    {
        public static bool IsFinal(this WellaLio.Core.Data.RegisterRequestState state)
        {
            return state == WellaLio.Core.Data.RegisterRequestState.Processed ||
                state == WellaLio.Core.Data.RegisterRequestState.Canceled ||
                state == WellaLio.Core.Data.RegisterRequestState.Faulted;
        }
    }
}
