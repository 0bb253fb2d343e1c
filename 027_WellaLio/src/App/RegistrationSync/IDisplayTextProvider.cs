/*
 * Declares how display text is produced, from either a storage entry or a Commands.A value.
 */
#nullable enable
using Exchange;

namespace App.RegistrationSync
{
	internal interface IDisplayTextProvider
	{
		string GetDisplayText(StorageEntry entry);
		string GetDisplayText(global::Commands.A descriptor);
	}
}
