/*
 * Adapts a privately created EventAggregator to IEventAggregator by forwarding subscriptions and
 * publishes. Each wrapper owns its own aggregator, so subscribers see only events published
 * through the same wrapper instance.
 */
using System;
using CyroRex.mPOS.Core.Interfaces.Events;

namespace CyroRex.Portos.API.Services
{
    public class EventAggregatorWrapper : IEventAggregator
    {
        private readonly EventAggregator.EventAggregator eventAggregator;

        public EventAggregatorWrapper()
        {
            eventAggregator = new EventAggregator.EventAggregator();
        }

        #region IEventAggregator

        public IObservable<TEvent> GetEvent<TEvent>()
        {
           return eventAggregator.GetEvent<TEvent>();
        }

        public void Publish<TEvent>(TEvent e)
        {
            eventAggregator.Publish(e);
        }
        
        #endregion        
    }
}
