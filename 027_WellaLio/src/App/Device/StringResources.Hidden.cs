// Stand-in for a hidden string table that isn't in the repository: the code reads its strings through these
// accessors, but the table's data and decoder are not shipped. Each accessor throws NotSupportedException.
using System;

namespace App.Device
{
	internal static class StringResources
	{
		private static string NotShipped(string name) => throw new NotSupportedException("The hidden string table App.Device.StringResources is not shipped with this repository (" + name + ").");

		internal static string Lang0078 => NotShipped(nameof(Lang0078));
		internal static string Lang0079 => NotShipped(nameof(Lang0079));
		internal static string Lang0080 => NotShipped(nameof(Lang0080));
		internal static string Lang0081 => NotShipped(nameof(Lang0081));
		internal static string Lang0082 => NotShipped(nameof(Lang0082));
	}
}
