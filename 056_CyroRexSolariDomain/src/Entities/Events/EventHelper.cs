/*
 * Reads the EventPublishModeAttribute on an event's runtime type, including an inherited one, and
 * returns its mode. Without the attribute it returns the given default, which is OnCommit unless
 * specified.
 */
using System;
using CommunityToolkit.Diagnostics;

namespace CyroRex.Solari.Domain.Entities.Events;

public static class EventHelper
{
    public static EventPublishMode GetEventPublishMode(
        object @event, EventPublishMode defaultMode = EventPublishMode.OnCommit)
    {
        Guard.IsNotNull(@event);

        var publishModeAttribute = Attribute
            .GetCustomAttribute(@event.GetType(), typeof(EventPublishModeAttribute)) as EventPublishModeAttribute;

        return publishModeAttribute?.Mode ?? defaultMode;
    }
}
