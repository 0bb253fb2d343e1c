namespace Prism.Events
{
	/// <summary>
	/// An event without payload, the counterpart of <see cref="Event{TPayload}"/>.
	/// </summary>
	public abstract class Event : PubSubEvent
	{
	}
}
