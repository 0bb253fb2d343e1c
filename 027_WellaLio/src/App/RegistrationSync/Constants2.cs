/*
 * Holds one shared string constant, DefaultValue, for the registration sync namespace.
 */
namespace App.RegistrationSync
{
	internal static class Constants2
	{
		internal const string DefaultValue = "<DEFAULT_VALUE>";
	}
}
