/*
 * Supplies an ActivityViewModel built from fixed sample text with a cancellable source, through a
 * parameterless constructor.
 */
using CyroRex.Portos.Link.Infrastructure.Services;
using System.Threading;

namespace CyroRex.Portos.Link.Modules.InteractionModule.ViewModels.Mocks
{
    public class ActivityViewModelMock : ActivityViewModel
    {
        public ActivityViewModelMock() : base(ContextMock)
        {

        }

        /// <summary>
        /// Static, so every instance shares one source; once any instance cancels, CanCancel is
        /// false for all of them.
        /// </summary>
        private static readonly ActivityContext ContextMock = new ActivityContext("Please wait.", "Cancel", new CancellationTokenSource());
    }
}
