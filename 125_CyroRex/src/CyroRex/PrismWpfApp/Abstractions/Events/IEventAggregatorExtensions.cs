using System;
using Prism.Events;

namespace CyroRex.PrismWpfApp.Abstractions.Events;

public static class IEventAggregatorExtensions
{
    /// <summary>
    /// Shorthand for GetEvent&lt;TEvent&gt;().Publish() with a null check on the aggregator.
    /// </summary>
    public static void Publish<TEvent>(this IEventAggregator eventAggregator)
        where TEvent : PubSubEvent, new()
    {
        if (eventAggregator is null)
        {
            throw new ArgumentNullException(nameof(eventAggregator));
        }

        eventAggregator.GetEvent<TEvent>().Publish();
    }

    /// <summary>
    /// Both type arguments must be written out, because C# cannot infer TEvent from the payload
    /// alone.
    /// </summary>
    public static void Publish<TEvent, TPayload>(this IEventAggregator eventAggregator, TPayload payload)
        where TEvent : PubSubEvent<TPayload>, new()
    {
        if (eventAggregator is null)
        {
            throw new ArgumentNullException(nameof(eventAggregator));
        }

        eventAggregator.GetEvent<TEvent>().Publish(payload);
    }
}
