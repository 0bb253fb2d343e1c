/*
 * States of a register request: Created, Processing and the outcomes Processed, Canceled and
 * Faulted.
 */
namespace WellaLio.Core.Data
{
    public enum RegisterRequestState
    {
        Created,
        Processing,
        Processed,
        Canceled,
        Faulted
    }
}
