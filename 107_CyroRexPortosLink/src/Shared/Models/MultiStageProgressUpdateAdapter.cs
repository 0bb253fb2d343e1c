/*
 * Turns work split into a fixed number of sequential stages into progress reports. ReportNextStage
 * starts a stage, with an optional item count. ReportStageProgress then advances that count.
 * CreateProgressForStage instead returns an IProgress whose percentage is used as items out of
 * 100. Every change calls ReportProgress, which sends the stage number, the total and the current
 * stage state to the wrapped progress. The first constructor lets callers that only handle
 * ProgressUpdate receive the overall Percentage and Message through OverallProgress.
 */
using System;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;

namespace CyroRex.Portos.Link.Shared.Models;

public sealed class MultiStageProgressUpdateAdapter
{
    private string? currentStageName;
    private int currentStageProcessedItemsCount;
    private int? currentStageItemsCount;
    /// <summary>
    /// Incremented when a stage starts, not when it ends, so it is 1 during the first stage.
    /// </summary>
    private int completedStagesCount;
    private readonly int stagesCount;
    private readonly IProgress<MultiStageProgressUpdate> progress;

    /// <summary>
    /// Reports the stages as one overall percentage with the current stage's name.
    /// </summary>
    public MultiStageProgressUpdateAdapter(int stagesCount, IProgress<ProgressUpdate> progress)
        : this(stagesCount, new OverallProgress(progress ?? throw new ArgumentNullException(nameof(progress))))
    {
    }

    private sealed class OverallProgress : IProgress<MultiStageProgressUpdate>
    {
        private readonly IProgress<ProgressUpdate> progress;

        public OverallProgress(IProgress<ProgressUpdate> progress) => this.progress = progress;

        public void Report(MultiStageProgressUpdate value) => progress.Report(new ProgressUpdate(value.Percentage, value.Message));
    }

    public MultiStageProgressUpdateAdapter(int stagesCount, IProgress<MultiStageProgressUpdate> progress)
    {
        // At least one stage is required.
        if (stagesCount < 1)
        {
            throw new ArgumentOutOfRangeException(nameof(stagesCount));
        }

        this.stagesCount = stagesCount;
        this.progress = progress ?? throw new ArgumentNullException(nameof(progress));
    }

    public void ReportNextStage(string? stageName, int? stageItemsCount = default)
    {
        // Starting more stages than stagesCount throws. With stagesCount 3, the fourth call fails.
        if (completedStagesCount == stagesCount)
        {
            throw new InvalidOperationException("Could not report next stage, stages count already reached.");
        }

        completedStagesCount++;

        currentStageName = stageName;
        currentStageProcessedItemsCount = 0;
        currentStageItemsCount = stageItemsCount;
        ReportProgress();
    }

    public IProgress<ProgressUpdate> CreateProgressForStage(string stageName)
    {
        // Giving the stage 100 items lets a percentage map directly to processed items.
        ReportNextStage(stageName, 100);

        // Progress<T> posts callbacks to the synchronization context captured when this method is
        // called. Each update replaces the stage name, e.g. "Import" with message "rows" becomes
        // "Import: rows". A Percentage of 42.7 becomes 42 items, because the cast truncates.
        return new Progress<ProgressUpdate>(update =>
        {
            currentStageName = update.Message is null ? stageName : $"{stageName}: {update.Message}";
            currentStageProcessedItemsCount = (int)update.Percentage;
            ReportProgress();
        });
    }

    public void ReportStageProgress(int newItemsProcessed = 1)
    {
        // For int?, default is null, which marks an indeterminate stage. A stage with 0 items is
        // still accepted.
        if (currentStageItemsCount == default)
        {
            throw new InvalidOperationException("Could not report progress for stage marked as indeterminate.");
        }

        // There is no upper bound, so the processed count can exceed the stage's item count.
        currentStageProcessedItemsCount += newItemsProcessed;
        ReportProgress();
    }

    private void ReportProgress()
    {
        // A null item count produces an update with only the stage counts and name; otherwise the
        // item progress is included.
        var update = currentStageItemsCount switch
        {
            null => new MultiStageProgressUpdate(
                        completedStagesCount: this.completedStagesCount,
                        stagesCount: this.stagesCount,
                        currentStageName),
            _ => new MultiStageProgressUpdate(
                        completedStagesCount: this.completedStagesCount,
                        stagesCount: this.stagesCount,
                        currentStageProcessedItemsCount: this.currentStageProcessedItemsCount,
                        currentStageItemsCount: this.currentStageItemsCount.Value,
                        currentStageName)
        };
        progress.Report(update);
    }
}
