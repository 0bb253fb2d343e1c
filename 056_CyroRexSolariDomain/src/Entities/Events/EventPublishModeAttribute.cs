/*
 * Marks an event class with the mode used to publish it; one mark per class, and subclasses
 * inherit it.
 */
using System;

namespace CyroRex.Solari.Domain.Entities.Events;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
public class EventPublishModeAttribute : Attribute
{
    public EventPublishModeAttribute(EventPublishMode mode)
    {
        Mode = mode;
    }

    public EventPublishMode Mode { get; }
}
