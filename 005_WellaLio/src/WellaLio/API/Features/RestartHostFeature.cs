using System;
using System.Threading.Tasks;

namespace WellaLio.API.Features
{
    /// <summary>
    /// Asks the program to restart its host; the task completes when the program has taken the
    /// request (see Program's restart loop).
    /// </summary>
    public sealed class RestartHostFeature : IRestartHostFeature
    {
        private readonly Action<TaskCompletionSource<object?>> _restartRequestHandler;

        public RestartHostFeature(Action<TaskCompletionSource<object?>> restartRequestHandler)
        {
            _restartRequestHandler = restartRequestHandler ?? throw new ArgumentNullException(nameof(restartRequestHandler));
        }

        public Task RestartAsync()
        {
            var completionSource = new TaskCompletionSource<object?>(TaskCreationOptions.RunContinuationsAsynchronously);
            _restartRequestHandler(completionSource);
            return completionSource.Task;
        }
    }
}
