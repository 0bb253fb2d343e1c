/*
 * Builds a ProgressActivityViewModel from a fixed cancellable context and reports a sample value
 * so the dialog shows partial progress.
 */
using CyroRex.Portos.Link.Infrastructure.Services;
using System.Threading;

namespace CyroRex.Portos.Link.Modules.InteractionModule.ViewModels.Mocks
{
    public class ProgressActivityViewModelMock : ProgressActivityViewModel
    {
        public ProgressActivityViewModelMock() : base(ContextMock)
        {
            // Progress<T> posts the report, so ProgressPercentage becomes 66 only after the
            // callback runs, not when this constructor returns.
            Progress.Report(ProgressValue.Create(66));
        }

        private static readonly ActivityContext ContextMock = new ActivityContext("Please wait.", "Cancel", new CancellationTokenSource());
    }
}
