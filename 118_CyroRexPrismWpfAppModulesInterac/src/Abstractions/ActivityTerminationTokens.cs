using System;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;

/// <summary>
/// Handed to the caller of an activity dialog: reports progress to the dialog and closes it.
/// </summary>
public interface IActivityTerminationToken<TProgress>
{
    IProgress<TProgress> Progress { get; }

    void TerminateActivity();
}

public interface IActivityTerminationToken : IActivityTerminationToken<string>
{
}

public interface IProgressActivityTerminationToken : IActivityTerminationToken<ProgressUpdate>
{
}

public interface IMultiStageProgressActivityTerminationToken : IActivityTerminationToken<MultiStageProgressUpdate>
{
}
