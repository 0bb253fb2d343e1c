namespace Utilities
{
    internal static class RegisterRequestStateExtensions
    {
        /// <summary>
        /// Final states are never left again: Processed, Canceled and Faulted. Any other state may
        /// still change.
        /// </summary>
        public static bool IsFinal(this WellaLio.Core.Data.RegisterRequestState state)
        {
            return state == WellaLio.RegisterRequestState.Processed ||
                state == WellaLio.RegisterRequestState.Canceled ||
                state == WellaLio.RegisterRequestState.Faulted;
        }
    }
}
