/*
 * Internet states with explicit values; Unknown is zero and thus the default.
 */
using WellaLio.Core.Services.OnlineChecker;

namespace WellaLio.Core.Services
{
    public enum InternetConnectionState
    {
        Unknown = 0,
        Up = 1,
        Down = 2
    }
}
