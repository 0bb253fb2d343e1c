/*
 * Pairs an enqueued entry with the task that tracks its processing.
 */
namespace CyroRex.Expose.Net;

public sealed record QueueEnqueueResult<TEntry>(TEntry Entry, Task ResultTask);
