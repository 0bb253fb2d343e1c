namespace CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;

/// <summary>
/// Progress of a single-stage activity, in percent.
/// </summary>
public sealed class ProgressUpdate
{
    public ProgressUpdate(double valuePercentage, string? message = null)
    {
        Percentage = valuePercentage;
        Message = message;
    }

    public ProgressUpdate(int completedItemsCount, int totalItemsCount, string? message = null)
        : this(totalItemsCount > 0 ? 100.0 * completedItemsCount / totalItemsCount : 0.0, message)
    {
    }

    public double Percentage { get; }

    /// <summary>
    /// Null or blank keeps the message shown before.
    /// </summary>
    public string? Message { get; }
}

/// <summary>
/// Progress of an activity made of stages: the overall percentage and that of the current stage,
/// which is null when the stage cannot be measured.
/// </summary>
public sealed class MultiStageProgressUpdate
{
    public MultiStageProgressUpdate(int completedStagesCount, int stagesCount, string? message = null)
    {
        Percentage = stagesCount > 0 ? 100.0 * completedStagesCount / stagesCount : 0.0;
        CurrentStagePercentage = null;
        Message = message;
    }

    public MultiStageProgressUpdate(int completedStagesCount, int stagesCount, int currentStageProcessedItemsCount, int currentStageItemsCount, string? message = null)
    {
        var currentStageFraction = currentStageItemsCount > 0 ? (double)currentStageProcessedItemsCount / currentStageItemsCount : 0.0;
        CurrentStagePercentage = 100.0 * currentStageFraction;
        Percentage = stagesCount > 0 ? 100.0 * (completedStagesCount + currentStageFraction) / stagesCount : 0.0;
        Message = message;
    }

    public double Percentage { get; }

    public double? CurrentStagePercentage { get; }

    public string? Message { get; }
}
