/*
 * Counts processed items against a fixed total and reports each step as a ProgressUpdate with an
 * optional message.
 */
using System;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;

namespace CyroRex.Portos.Link.Shared.Models;

public sealed class ProgressUpdateAdapter
{
    private int completedItemsCount;
    private readonly int totalItemsCount;
    private readonly IProgress<ProgressUpdate> progress;

    public ProgressUpdateAdapter(int totalItemsCount, IProgress<ProgressUpdate> progress)
    {
        // A total of at least 1 is required.
        if (totalItemsCount < 1)
        {
            throw new ArgumentOutOfRangeException(nameof(totalItemsCount));
        }

        this.totalItemsCount = totalItemsCount;
        this.progress = progress ?? throw new ArgumentNullException(nameof(progress));
    }

    public void Report(string? message = default, int newItemsProcessed = 1)
    {
        // The count is not capped. With a total of 10, twelve calls report 12 of 10.
        completedItemsCount+= newItemsProcessed;
        var update = new ProgressUpdate(this.completedItemsCount, this.totalItemsCount, message);
        progress.Report(update);
    }
}
