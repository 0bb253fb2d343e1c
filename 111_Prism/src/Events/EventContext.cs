namespace Prism.Events
{
	/// <summary>
	/// What a subscriber of an Event gets: the payload, and the way to set the handle status of the
	/// publish in progress.
	/// </summary>
	public sealed class EventContext<TPayload>
	{
		private readonly Event<TPayload> owner;

		public EventContext(TPayload payload, Event<TPayload> owner)
		{
			Payload = payload;
			this.owner = owner;
		}

		public TPayload Payload { get; }

		public void SetHandleStatus(EventHandleStatus status)
		{
			owner.SetHandleStatus(status);
		}
	}
}
