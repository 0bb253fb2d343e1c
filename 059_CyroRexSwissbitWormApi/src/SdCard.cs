/*
 * Finds mounted SwissBit SD cards by checking that a directory directly contains all three WORMSTO
 * data files. On Windows it checks the root of each ready removable drive. On Linux it checks each
 * immediate subdirectory of /media, /mnt and /run/media. Other platforms yield an empty list and a
 * trace message. GetAvailableMountPoint builds on this scan and requires exactly one match.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace CyroRex.SwissbitWormApi;

public static class SdCard
{
	private static readonly string[] RequiredFiles = new[] { "WORMSTO1.DAT", "WORMSTO2.DAT", "WORMSTO3.DAT" };

	internal static bool IsSwissBitCard(string mountPoint)
	{
		if (!Directory.Exists(mountPoint))
		{
			return false;
		}

		try
		{
			// Only files at the top level are listed, and names match case-insensitively, so
			// "wormsto1.dat" counts as well.
			HashSet<string> files = Directory.EnumerateFiles(mountPoint).Select(Path.GetFileName).ToHashSet(StringComparer.OrdinalIgnoreCase);

			if (!RequiredFiles.All(files.Contains))
			{
				return false;
			}

			return true;
		}
		catch (IOException)
		{
			// Read or permission errors mean "not a card" rather than an exception, so one
			// unreadable drive does not abort the whole scan.
			return false;
		}
		catch (UnauthorizedAccessException)
		{
			return false;
		}
	}

	public static string GetAvailableMountPoint()
	{
		IReadOnlyList<string> availableCards = GetAvailableMountPoints();

		// With no card or two cards this throws; a single match is returned as is.
		return availableCards.Count switch
		{
			0 => throw new SwissbitCardLookupException("No SD card found. Please insert SwissBit SD card to the device."),
			> 1 => throw new SwissbitCardLookupException("More than one external storage mounted to device. Please specify mount point explicitly or dismount other external storages."),
			_ => availableCards[0],
		};
	}

	public static IReadOnlyList<string> GetAvailableMountPoints()
	{
		List<string> availableCards = new();

		if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
		{
			DriveInfo[] drives = DriveInfo.GetDrives();

			foreach (DriveInfo drive in drives)
			{
				if (drive.DriveType == DriveType.Removable && drive.IsReady)
				{
					string mountPoint = drive.RootDirectory.FullName;

					if (IsSwissBitCard(mountPoint))
					{
						availableCards.Add(mountPoint);
					}
				}
			}
		}
		else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
		{
			string[] possibleMedia = new[] { "/media", "/mnt", "/run/media" };

			foreach (string media in possibleMedia)
			{
				if (Directory.Exists(media))
				{
					// Only the direct children of each media root are tested, not deeper levels.
					string[] mountPoints = Directory.GetDirectories(media);

					foreach (string mountPoint in mountPoints)
					{
						if (IsSwissBitCard(mountPoint))
						{
							// The trailing separator makes Linux paths end like Windows roots such
							// as "E:\".
							availableCards.Add($"{mountPoint}{Path.DirectorySeparatorChar}");
						}
					}
				}
			}
		}
		else
		{
			Trace.TraceInformation("SwissBit cards are not supported on this operating system.");
		}

		return availableCards;
	}
}
