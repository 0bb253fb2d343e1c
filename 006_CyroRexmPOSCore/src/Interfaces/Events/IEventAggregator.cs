/*
 * Contract pairing Publish of a TEvent value with GetEvent, which returns an IObservable of that
 * same event type.
 */
using System;

namespace CyroRex.mPOS.Core.Interfaces.Events
{
    public interface IEventAggregator
    {
        IObservable<TEvent> GetEvent<TEvent>();
        void Publish<TEvent>(TEvent e);
    }
}
