/*
 * Publish outcome returned by PublishWithResult, derived from the final handle status.
 */
namespace Prism.Events
{
	public enum EventNotificationResult
	{
		NotRegistered,
		Handled,
		Aborted,
		RegisteredNotHandled
	}
}
