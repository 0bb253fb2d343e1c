/*
 * Internet connection state, where Unknown is the zero default.
 */
namespace WellaLio.Core.Data
{
    public enum InternetConnectionState
    {
        Unknown = 0,

        Up = 1,

        Down = 2
    }
}
