/*
 * Describes the host operating system from RuntimeInformation and Environment queries. Current is
 * built once, at type initialization, and then reused; it combines the detected platform, process
 * architecture, description and version string.
 */
using System;
using System.Runtime.InteropServices;

namespace WellaLio;

public sealed record OperatingSystemInfo(OperatingSystem? Platform, Architecture Architecture,
	string Description, string Version)
{
	public static OperatingSystemInfo Current
		{ get; } = GetCurrent();

	static OperatingSystemInfo GetCurrent()
		=> new(GetPlatform(), RuntimeInformation.ProcessArchitecture, GetRuntimeReportedDescription(),
			GetVersion());

	static string GetRuntimeReportedDescription() => RuntimeReportedDescription;

	static string? GetVersion() => ReadEnvironmentVersion();

	internal static string RuntimeReportedDescription =>
		RuntimeInformation.OSDescription;

	/// <summary>
	/// Returns null instead of propagating InvalidOperationException from Environment.OSVersion, so
	/// Current can still be built.
	/// </summary>
	internal static string? ReadEnvironmentVersion()
	{
		try
		{
			return Environment.OSVersion.ToString();
		}
		catch (InvalidOperationException)
		{
			return null;
		}
	}

	/// <summary>
	/// Checks platforms in a fixed order and the first match wins; a host matching none yields
	/// null.
	/// </summary>
	static OperatingSystem? GetPlatform() =>
		RuntimeInformation.IsOSPlatform(OSPlatform.Windows)
			? OperatingSystem.Windows
			: RuntimeInformation.IsOSPlatform(OSPlatform.OSX)
				? OperatingSystem.MacOS
				: RuntimeInformation.IsOSPlatform(OSPlatform.Linux)
					? OperatingSystem.Linux
					: System.OperatingSystem.IsAndroid()
						? OperatingSystem.Android
						: null;
}
