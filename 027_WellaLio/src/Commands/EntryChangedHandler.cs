/*
 * Declares the event handler signature that takes a sender and AvailabilityChangedArgs.
 */
namespace Commands
{
	internal delegate void EntryChangedHandler(object sender, AvailabilityChangedArgs e);
}
