/*
 * Runs an async handler over queued items on a dedicated background thread and hands each caller a
 * task for its result. TryEnqueue records an entry in a dictionary keyed by id and writes it into
 * a bounded channel. The worker loop drains the channel, removes each entry from the dictionary,
 * then runs the handler with a token linked to the entry's cancellation and the processor's
 * termination. Cancel reaches only entries still in the dictionary, which are those the worker has
 * not picked up yet. Dispose completes the channel, cancels pending entries and waits for the
 * worker thread to exit.
 */
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Channels;
using Microsoft.Extensions.Logging;

namespace CyroRex.Expose.Net;

/// <summary>
/// Returned by TryEnqueue. ResultTask completes when the handler finishes, faults or the entry is
/// canceled.
/// </summary>
public sealed record QueueEnqueueResult<TEntry, TResult>(TEntry Entry, Task<TResult> ResultTask);

public class QueueProcessor<TEntry, TResult> : IDisposable
{
    private readonly Channel<Entry> _channel;
    private readonly Thread _workerThread;
    private readonly Func<TEntry, CancellationToken, Task<TResult>> _handler;
    private readonly CancellationTokenSource _terminationTokenSource;
    private readonly ConcurrentDictionary<long, Entry> _entries;

    private CancellationToken TerminationToken { get; }

    private ILogger Logger { get; }

    private bool _disposed;

    /// <summary>
    /// Pairs a queued item with the task given to its caller and a token that marks it as canceled.
    /// The worker disposes it after handling, and Dispose of the processor disposes pending ones.
    /// </summary>
    internal sealed class Entry : IDisposable
    {
        /// <summary>
        /// Static fields of a generic type exist once per constructed type, so ids are unique among
        /// entries of one TEntry/TResult pair, starting at 1.
        /// </summary>
        private static long _lastId;

        private readonly TaskCompletionSource<TResult> _taskCompletionSource;
        private readonly CancellationTokenSource _cancellationTokenSource;

        public Entry(TEntry item)
        {
            _taskCompletionSource = new TaskCompletionSource<TResult>();
            _cancellationTokenSource = new CancellationTokenSource();

            Id = Interlocked.Increment(ref _lastId);
            CancellationToken = _cancellationTokenSource.Token;
            Item = item;
        }

        public long Id { get; }

        public TEntry Item { get; }

        public CancellationToken CancellationToken { get; }

        public Task<TResult> Task => _taskCompletionSource.Task;

        public bool TrySetCompletedSuccessfully(TResult result)
        {
            return _taskCompletionSource.TrySetResult(result);
        }

        public bool TrySetCanceled(CancellationToken cancellationToken = default)
        {
            // The token is canceled before the task, so the worker's IsCancellationRequested check
            // skips an entry whose caller has already seen a canceled task.
            _cancellationTokenSource.Cancel();

            return _taskCompletionSource.TrySetCanceled(cancellationToken);
        }

        public bool TrySetFaulted(Exception ex)
        {
            return _taskCompletionSource.TrySetException(ex);
        }

        public void Dispose()
        {
            _cancellationTokenSource.Dispose();
        }
    }

    public QueueProcessor(
        Func<TEntry, CancellationToken, Task<TResult>> handler,
        ILogger logger,
        int capacity = 1000,
        string name = null)
    {
        _handler = handler ?? throw new ArgumentNullException(nameof(handler));
        Logger = logger ?? throw new ArgumentNullException(nameof(logger));

        // Only TryWrite is used, and on a full bounded channel it returns false instead of
        // waiting. With capacity 1000, once 1000 entries are waiting unread, the next TryEnqueue
        // returns false.
        var channelOptions = new BoundedChannelOptions(capacity)
        {
            SingleReader = true,
            SingleWriter = false,
            FullMode = BoundedChannelFullMode.Wait
        };

        _entries = new ConcurrentDictionary<long, Entry>();
        _channel = Channel.CreateBounded<Entry>(channelOptions);
        // The thread blocks on the async loop. Because it is a background thread, it does not keep
        // the process alive.
        _workerThread = new Thread(() => ProcessQueue().GetAwaiter().GetResult())
        {
            IsBackground = true,
            Name = name ?? typeof(TEntry).Name
        };
        _terminationTokenSource = new CancellationTokenSource();
        TerminationToken = _terminationTokenSource.Token;

        _workerThread.Start();
    }

    public bool TryEnqueue(TEntry item, [NotNullWhen(returnValue: true)] out QueueEnqueueResult<TEntry, TResult> result)
    {
        var entry = new Entry(item);

        // Adding to the dictionary and writing to the channel happen under one lock, so Cancel and
        // the worker's removal never interleave with a half-finished enqueue.
        lock (_entries)
        {
            if (_entries.TryAdd(entry.Id, entry))
            {
                if (_channel.Writer.TryWrite(entry))
                {
                    result = new QueueEnqueueResult<TEntry, TResult>(item, entry.Task);
                    return true;
                }

                // A full or completed channel rejects the write. The entry is removed again so it
                // is never treated as pending.
                _ = _entries.TryRemove(entry.Id, out _);
            }
        }

        result = null;
        return false;
    }

    /// <summary>
    /// The worker removes an entry from the dictionary before running the handler, so a running
    /// handler is not canceled here. Matching pending entries get a canceled task now and are
    /// skipped when they are dequeued.
    /// </summary>
    public void Cancel(Func<TEntry, bool> predicate)
    {
        lock (_entries)
        {
            foreach (var entry in _entries.Values.Where(entry => predicate(entry.Item)))
            {
                _ = entry.TrySetCanceled();
            }
        }
    }

    private async Task ProcessQueue()
    {
        try
        {
            while (true)
            {
                // Handles everything readable before waiting on the channel again.
                while (_channel.Reader.TryRead(out var entry))
                {
                    lock (_entries)
                    {
                        _ = _entries.TryRemove(entry.Id, out _);
                    }

                    // Entries canceled while still queued are dropped without calling the handler,
                    // because their task is already canceled.
                    if (entry.CancellationToken.IsCancellationRequested)
                    {
                        entry.Dispose();
                        continue;
                    }

                    try
                    {
                        // Disposing the processor cancels a running handler through this linked
                        // token.
                        using var cts = CancellationTokenSource.CreateLinkedTokenSource(entry.CancellationToken, TerminationToken);

                        var result = await _handler(entry.Item, cts.Token).ConfigureAwait(false);
                        _ = entry.TrySetCompletedSuccessfully(result);
                    }
                    catch (OperationCanceledException ex)
                    {
                        // Cancellation is reported as a canceled task carrying the exception's
                        // token. It is not treated as a fault and is not logged.
                        _ = entry.TrySetCanceled(ex.CancellationToken);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex, "Failed to process the queue item");

                        _ = entry.TrySetFaulted(ex);
                    }
                    finally
                    {
                        // Disposes the entry's token source whether the handler succeeded, failed
                        // or was canceled.
                        entry.Dispose();
                    }
                }

                // Returns false once the writer is completed and the channel is empty. If the
                // termination token is canceled, this throws instead, and the loop ends through
                // the catch below.
                if (!await _channel.Reader.WaitToReadAsync(_terminationTokenSource.Token))
                {
                    break;
                }
            }
        }
        catch (OperationCanceledException)
        {
        }
        catch (ObjectDisposedException)
        {
        }
        catch (Exception ex)
        {
            // Any other exception ends the worker loop, so no later entries are handled.
            Logger.LogError(ex, "{GetType} stopped unexpectedly", GetType());
        }
    }

    public void Dispose()
    {
        // Repeated calls do nothing.
        if (_disposed)
        {
            return;
        }

        _disposed = true;
        // Canceling first ends the worker's wait and any running handler, which lets the Join
        // further down return.
        _terminationTokenSource.Cancel();

        //  Stop receiving new tasks.
        _channel.Writer.Complete();

        //  Dispose the pending entries.
        foreach (var entry in _entries)
        {
            // Entries not yet dequeued complete as canceled. This also makes the worker skip them
            // if it still reads them.
            _ = entry.Value.TrySetCanceled();
            entry.Value.Dispose();
        }

        _entries.Clear();

        //  Wait for the worker thread to finish.
        _workerThread.Join();

        // Disposed only after the worker has finished using the termination token.
        _terminationTokenSource.Dispose();
    }
}
