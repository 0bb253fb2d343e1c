/*
 * Checks that PublishWithResult reports NotRegistered when there are no subscribers, and
 * RegisteredNotHandled when a subscriber exists but leaves the event unhandled.
 */
using Prism.Events;
using Xunit;

namespace PortosPOS.Tests;

public sealed class EventTests
{
    private sealed class TextEvent : Event<string>
    {
    }

    [Fact]
    public void PublishWithResult_tells_an_event_without_subscribers_from_one_whose_subscribers_left_it_unhandled()
    {
        var textEvent = new TextEvent();

        Assert.Equal(EventNotificationResult.NotRegistered, textEvent.PublishWithResult("a"));

        // The lambda marks nothing handled, and keeping its reference alive stops it being
        // collected before publishing.
        textEvent.Subscribe((EventContext<string> _) => { }, keepSubscriberReferenceAlive: true);

        Assert.Equal(EventNotificationResult.RegisteredNotHandled, textEvent.PublishWithResult("b"));
    }
}
