/*
 * Publish-subscribe event that accepts subscriptions only on the publisher thread, so handlers run
 * inside the Publish call.
 */
namespace Prism.Events
{
	public class SynchronousEvent<TPayload> : PubSubEvent<TPayload>
	{
		public override SubscriptionToken Subscribe(System.Action<TPayload> action, ThreadOption threadOption,
											   bool keepSubscriberReferenceAlive, System.Predicate<TPayload> filter)
		{
			// Any other thread option throws before anything is registered.
			if (threadOption != ThreadOption.PublisherThread)
				throw new System.InvalidOperationException(
					"Sychronous event must be subscribed on Publisher thread.");

			return base.Subscribe(action, threadOption, keepSubscriberReferenceAlive, filter);
		}
	}
}
