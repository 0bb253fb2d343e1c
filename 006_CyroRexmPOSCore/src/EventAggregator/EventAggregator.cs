using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace CyroRex.EventAggregator
{
    /// <summary>
    /// Publishes events to the observers of their type. Observers are called on the publishing thread.
    /// </summary>
    public class EventAggregator
    {
        private readonly ISubject<object> subject = Subject.Synchronize(new Subject<object>());

        /// <summary>
        /// The events of type <typeparamref name="TEvent"/> published from now on.
        /// </summary>
        public IObservable<TEvent> GetEvent<TEvent>()
        {
            return this.subject.OfType<TEvent>().AsObservable();
        }

        public void Publish<TEvent>(TEvent e)
        {
            this.subject.OnNext(e);
        }
    }
}
