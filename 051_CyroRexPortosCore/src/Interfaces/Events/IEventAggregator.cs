/*
 * Event contract in which each event type TEvent gets its own observable stream through GetEvent
 * and a matching generic Publish.
 */
using System;


namespace CyroRex.Portos.Core.Interfaces.Events
{
  public interface IEventAggregator
  {
    IObservable<TEvent> GetEvent<TEvent>();
    void Publish<TEvent>(TEvent e);
  }
}
