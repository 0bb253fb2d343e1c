/*
 * Builds a client for a verified SwissBit card, finding the single mounted card when no mount
 * point is given.
 */
using System;
using System.Runtime.InteropServices;

namespace CyroRex.SwissbitWormApi;

public class SwissBitWormApiClientFactory : ISwissbitWormApiClientFactory
{
	public static readonly SwissBitWormApiClientFactory Instance = new();

	public ISwissBitWormApiClient Create(string mountPoint)
	{
		if (string.IsNullOrEmpty(mountPoint))
		{
			mountPoint = SdCard.GetAvailableMountPoint();
		}

		if (!SdCard.IsSwissBitCard(mountPoint))
		{
			throw new ArgumentException("Provided mount point is not an swissbit card.", nameof(mountPoint));
		}

		if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
		{
			// Strips the root suffix so a drive such as "E:\" is passed on as "E".
			mountPoint = mountPoint.TrimEnd(':', '\\');
		}

		return new SwissbitWormApiClient(mountPoint);
	}
}
