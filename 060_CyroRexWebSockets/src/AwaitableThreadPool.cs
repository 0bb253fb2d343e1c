/*
 * Lets async code resume on a thread-pool thread: awaiting Yield() always suspends, because
 * IsCompleted is false, and OnCompleted queues the continuation with Task.Run.
 */
using System.Runtime.CompilerServices;

namespace CyroRex.WebSockets;

internal static class AwaitableThreadPool
{
    public static Awaitable Yield() => new();
    public readonly struct Awaitable : INotifyCompletion, ICriticalNotifyCompletion
    {
        public void GetResult() { }
        public Awaitable GetAwaiter() => this;
        public bool IsCompleted => false;
        public void OnCompleted(Action continuation) => Task.Run(continuation);
        public void UnsafeOnCompleted(Action continuation) => OnCompleted(continuation);
    }
}
