/*
 * On macOS, sends the native imports of each listed assembly to a fixed system framework path.
 * Register loads each listed assembly and installs a resolver for it. The resolver answers only
 * the matching import name and otherwise returns zero, which lets the runtime fall back to its
 * default search.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace WellaLio.API.Helpers;

internal static class MacOsNativeLibraryResolver
{
	#region Nested types

	private sealed record Registration(
		string ImportName,
		string SystemPath,
		string AssemblyName);

	#endregion

	#region Fields

	private static readonly List<Registration> Registrations;

	#endregion

	#region Constructors

	static MacOsNativeLibraryResolver()
	{
		Registrations = new List<Registration>
		{
			new(
				ImportName: "IOKit.framework/IOKit",
				SystemPath: "/System/Library/Frameworks/IOKit.framework/IOKit",
				AssemblyName: "CyroRex.Mac.IOKit")
		};
	}

	#endregion

	#region Public methods

	public static void Register()
	{
		if (!RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return;

		foreach(Registration registration in Registrations)
		{
			Assembly assembly;
			try
			{
				assembly = Assembly.Load(registration.AssemblyName);
			}
			catch (Exception) // e.g. System.BadImageFormatException: Format of the executable is invalid
			{
				// A load failure ends registration for this entry and for every remaining entry.
				return;
			}

			// SetDllImportResolver throws InvalidOperationException when the assembly already has
			// a resolver, so a second Register call keeps the first resolver.
			try
			{
				NativeLibrary.SetDllImportResolver(
					assembly,
					(libraryName, assembly, searchPath) => Resolve(registration, libraryName, assembly, searchPath));
			}
			catch (InvalidOperationException)
			{
				// .NET - Just ignore InvalidOperationException exception
			}
		}
	}

	#endregion

	#region Private methods

	private static IntPtr Resolve(
		Registration registration,
		string libraryName,
		Assembly assembly,
		DllImportSearchPath? searchPath)
	{
		if (string.Equals(libraryName, registration.ImportName, StringComparison.Ordinal)
			&& NativeLibrary.TryLoad(registration.SystemPath, out IntPtr result))
		{
			return result;
		}

		return IntPtr.Zero;
	}

	#endregion
}
