using System;
using System.Collections;
using System.Collections.Generic;

namespace CyroRex.Expose.Net.ProxyUsages;

/// <summary>
/// A collection-like object that behaves like a queue, but allows for filtering.
/// </summary>
/// <typeparam name="T"></typeparam>
public class FilterableQueue<T> : IEnumerable<T>
{
    /// <summary>
    /// A linked list gives O(1) add at either end and O(1) removal of a matched node in the middle,
    /// which is what predicate dequeue needs.
    /// </summary>
    private readonly LinkedList<T> _list = new();

    /// <summary>
    /// The number of items in the queue. This is equivalent to the number of items in the underlying linked list.
    /// </summary>
    public int Count => _list.Count;

    /// <summary>
    /// Adds an item to the end of the queue.
    /// </summary>
    /// <param name="item">An item</param>
    public void Enqueue(T item) => _list.AddLast(item);

    /// <summary>
    /// Adds an item to the beginning of the queue.
    /// </summary>
    /// <param name="item">An item</param>
    public void EnqueueFirst(T item) => _list.AddFirst(item);

    /// <summary>
    ///  Tries to peek at the first item in the queue.
    /// </summary>
    /// <param name="result">The first item in the queue</param>
    public bool TryPeek(out T result)
    {
        if (_list.First != null)
        {
            result = _list.First.Value;
            return true;
        }
        // On false the out value is default and should not be used.
        result = default!;
        return false;
    }

    /// <summary>
    /// Tries to dequeue the first item in the queue.
    /// </summary>
    /// <param name="item">An item</param>
    public bool TryDequeue(out T item) => TryDequeue(_ => true, out item!);

    /// <summary>
    /// Tries to dequeue the first item in the queue that matches the specified predicate.
    /// </summary>
    /// <param name="predicate">A predicate</param>
    /// <param name="result">An item that matches the predicate</param>
    public bool TryDequeue(Func<T, bool> predicate, out T? result)
    {
        // The scan runs from the front, so the oldest matching item is removed first; the cost is
        // O(n) per call.
        for (var node = _list.First; node != null; node = node.Next)
        {
            if (predicate(node.Value))
            {
                result = node.Value;
                // Returns right after the removal, so the loop never follows Next on a node that
                // has been removed.
                _list.Remove(node);
                return true;
            }
        }
        result = default;
        return false;
    }


    /// <summary>
    /// Dequeues all items in the queue that match the specified predicate.
    /// </summary>
    /// <param name="predicate">A predicate</param>
    /// <returns>An enumerable of items that matche the predicate</returns>
    public IEnumerable<T?> DequeueAll(Func<T, bool>? predicate = null)
    {
        predicate ??= _ => true;
        // Lazy: nothing is removed until the result is enumerated, and enumeration stops the
        // removal partway if the caller stops early. Each step rescans from the front, so draining
        // k matches costs O(n·k).
        while (TryDequeue(predicate, out var result))
        {
            yield return result;
        }
    }

    /// <summary>
    /// Dequeues the first item in the queue.
    /// </summary>
    public T Dequeue()
    {
        if (_list.First == null)
            throw new InvalidOperationException("Queue is empty.");
        var value = _list.First.Value;
        _list.RemoveFirst();
        return value;
    }

    /// <summary>
    /// Peeks at the first item in the queue.
    /// </summary>
    /// <returns></returns>
    public T Peek()
    {
        if (_list.First == null)
            throw new InvalidOperationException("Queue is empty.");
        return _list.First.Value;
    }

    /// <summary>
    /// Clears the queue.
    /// </summary>
    public void Clear() => _list.Clear();

    /// <inheritdoc />
    public IEnumerator<T> GetEnumerator() => _list.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
