/*
 * Fixed sample data for the batch result dialog view model interface. It provides a confirmation
 * label and a result of 9 created, 42 updated and 4 deleted rows. That result carries four
 * warnings, numbered 1 to 4, which share one message and one stage name.
 */
using System.Collections.Generic;
using CyroRex.Portos.Link.Business.Models;
using CyroRex.Portos.Link.Modules.Plus.Dialogs.StockDeltaContextConfirmation.Mocks;
using Prism.Services.Dialogs;

namespace CyroRex.Portos.Link.Modules.Interactivity.Dialogs.BatchResult.Mocks;

internal sealed class BatchResultDialogViewModelMock : DialogAwareMock, IBatchResultDialogViewModel
{
    public string ConfirmationActionName => "Potvrdiť";

    /// <summary>
    /// Each view model instance creates its own result object, and the counts have public setters,
    /// so they can be changed per instance.
    /// </summary>
    public IBatchResult BatchResult { get; } = new BatchResultMock();
}

internal sealed class BatchResultMock : IBatchResult
{
    public int CreatedCount { get; set; } = 9;

    public int UpdatedCount { get; set; } = 42;

    public int DeletedCount { get; set; } = 4;

    public IReadOnlyList<IBatchResultWarning> Warnings { get; } = new IBatchResultWarning[]
    {
        new BatchResultWarningMock{ RowNumber = 1 },
        new BatchResultWarningMock{ RowNumber = 2 },
        new BatchResultWarningMock{ RowNumber = 3 },
        new BatchResultWarningMock{ RowNumber = 4 }
    };
}

internal sealed class BatchResultWarningMock : IBatchResultWarning
{
    /// <summary>
    /// Nullable row number; each list entry above sets its own value, which replaces this default
    /// of 1.
    /// </summary>
    public long? RowNumber { get; set; } = 1;

    public string Message { get; set; } = "This is an warning message.";

    public string StageName { get; set; } = "Stage name";
}
