/*
 * Offers a queue whose entries produce no result by wrapping the two-type-parameter QueueProcessor
 * with object? as the result type. Enqueue, cancel and dispose calls pass straight to that inner
 * processor. Enqueue results are rewrapped so that callers see only the entry and its task.
 */
using System.Diagnostics.CodeAnalysis;

using Microsoft.Extensions.Logging;

namespace CyroRex.Expose.Net;

public class QueueProcessor<TEntry>
    : IDisposable
{
    private readonly QueueProcessor<TEntry, object?> _queueProcessor;

    public QueueProcessor(QueueEntryProcessAsyncDelegate<TEntry> processEntryHandler, ILogger logger)
    {
        // The adapter awaits the caller's handler, then returns default (null) as the result the
        // inner queue expects.
        this._queueProcessor = new QueueProcessor<TEntry, object?>(async (entry, cancellationToken) =>
        {
            await processEntryHandler(entry, cancellationToken).ConfigureAwait(false);
            return default;

        }, logger, 1000, null);
    }

    public bool TryEnqueue(TEntry item,
        [NotNullWhen(true)] out QueueEnqueueResult<TEntry>? result)
    {
        if (this._queueProcessor.TryEnqueue(item, out var realResult))
        {
            result = new QueueEnqueueResult<TEntry>(item, realResult.ResultTask);
            return true;
        }

        result = null;
        return false;
    }

    public void Cancel(Func<TEntry, bool> predicate)
    {
        this._queueProcessor.Cancel(predicate);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            this._queueProcessor.Dispose();
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }
}
