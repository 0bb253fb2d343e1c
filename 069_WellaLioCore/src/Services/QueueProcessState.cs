/*
 * Queue processor states, with separate requested and reached values for processing and for
 * suspension.
 */
namespace WellaLio.Core.Services
{
    public enum QueueProcessState
    {
        NotProcessing,
        
        ProcessRequested,

        Processing,

        SuspendRequested,

        Suspended,

        Completed,

        Error,

        Terminated
    }
}
