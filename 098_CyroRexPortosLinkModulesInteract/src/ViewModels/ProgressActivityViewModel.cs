/*
 * Extends the activity dialog with a percentage that callers update through an IProgress sink
 * instead of setting properties directly.
 */
using CyroRex.Portos.Link.Infrastructure.Services;
using System;

namespace CyroRex.Portos.Link.Modules.InteractionModule.ViewModels
{
    public class ProgressActivityViewModel : ActivityViewModel
    {

        private int progressPercentage;

        public ProgressActivityViewModel(ActivityContext context) : base(context)
        {
            // Progress<T> captures the synchronization context current at construction and runs
            // OnProgressChanged there. The dialog's bound properties are therefore changed on that
            // thread.
            Progress = new Progress<ProgressValue>(OnProgressChanged);
        }

        private void OnProgressChanged(ProgressValue progressValue)
        {
            ProgressPercentage = progressValue.Perentage;
            // A report with a null message keeps the previous text and only moves the percentage.
            if (progressValue.Message != null)
            {
                Message = progressValue.Message;
            }
        }

        public IProgress<ProgressValue> Progress { get; }

        public int ProgressPercentage
        {
            get { return progressPercentage; }
            private set { SetValue(ref progressPercentage, value); }
        }
    }
}
