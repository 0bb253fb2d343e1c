using System.Threading;

namespace System.Threading.Tasks
{
    internal static class TaskExtensions
    {
        public static Task WaitAsync(this Task self, CancellationToken cancellationToken)
        {
            // A -1 delay ends only when the token is cancelled.
            var wrapped = Task.Delay(-1, cancellationToken);
            // Completes with the outcome of whichever task ends first.
            return Task.WhenAny(self, wrapped).Unwrap();
        }
    }
}
