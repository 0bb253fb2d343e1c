/*
 * Subscriber-reported status; HandledCompleted and NotHandledAbort stop delivery to later
 * subscribers.
 */
namespace Prism.Events
{
	public enum EventHandleStatus
	{
		NotHandled,
		HandledContinue,
		HandledCompleted,
		NotHandledAbort
	}
}
