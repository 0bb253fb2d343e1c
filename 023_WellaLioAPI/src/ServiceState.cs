/*
 * Service lifecycle states; Stopped is zero and so the default value.
 */
namespace WellaLio.API;

#pragma warning disable CA1008
public enum ServiceState
{
    Stopped = 0,
    Starting,
    Started,
    Stopping,
}
#pragma warning restore CA1008
