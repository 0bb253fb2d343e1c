/*
 * Finds mounted Swissbit cards by scanning removable drive roots on Windows and the directories
 * under fixed media folders on Linux. A directory counts as a card when its top level holds every
 * required file name, compared case-insensitively. GetSwissbitCard takes that list and requires
 * exactly one match.
 */
using Messages;
using CyroRex.SwissbitWormApi;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using VatRates;

namespace App.Transport
{
    internal static class MountPoints
    {
        /// <summary>
        /// File names that must all appear in a directory's top level for it to count as a card.
        /// </summary>
        private static readonly string[] RequiredFiles = new[]
        {
            Strings.GetRequiredFileName1(),
            Strings.GetRequiredFileName2(),
            Strings.GetRequiredFileName3(),
        };

        /// <summary>
        /// Zero cards and more than one card both throw, so a caller never gets a mount point it
        /// must choose between.
        /// </summary>
        public static string GetSwissbitCard()
        {
            var result = GetSwissbitCardList();
            switch (result.Count)
            {
                case 0:
                    throw new SwissbitCardLookupException(SwissBitMessages.NoCardFound);
                case 1:
                    return result[0];
                default:
                    throw new SwissbitCardLookupException(SwissBitMessages.TooManyMountPoints);
            }
        }

        public static IReadOnlyList<string> GetSwissbitCardList()
        {
            var result = new List<string>();

            //https://docs.microsoft.com/en-us/dotnet/api/system.runtime.interopservices.osplatform?view=net-6.0
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                foreach (var driveInfo in DriveInfo.GetDrives())
                {
                    // Only removable drives that are ready are checked, and their root path, for
                    // example E:\, is what gets returned.
                    if (driveInfo.DriveType == DriveType.Removable && driveInfo.IsReady)
                    {
                        var mountPoint = driveInfo.RootDirectory.FullName;
                        if (IsValidSwissbitMountPoint(mountPoint))
                        {
                            result.Add(mountPoint);
                        }
                    }
                }
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                // Each existing folder's subdirectories are candidates; a match gets a trailing
                // separator, so /media/pi/CARD becomes /media/pi/CARD/.
                var candidates = new[] { "/media/pi/", "/media/user/", "/media/root/" };
                foreach (var candidate in candidates)
                {
                    if (!Directory.Exists(candidate))
                    {
                        continue;
                    }

                    foreach (var driveDirectory in Directory.GetDirectories(candidate))
                    {
                        if (IsValidSwissbitMountPoint(driveDirectory))
                        {
                            result.Add(driveDirectory + Path.DirectorySeparatorChar);
                        }
                    }
                }
            }
            else
            {
                // Other platforms yield an empty list, which makes GetSwissbitCard throw.
                Trace.TraceInformation("No other OS platform for Swissbit implemented.");
            }
            return result;
        }

        /// <summary>Provides a value indicating if given directory contains swissbit structure of files in root directory..</summary>
        /// <param name="path">Target directory to be checked.</param>
        /// <returns>A value indicating: <strong>true</strong> attached swissbit card is available for scanning tree,  otherwise <strong>false</strong>.</returns>
        internal static bool IsValidSwissbitMountPoint(string path)
        {
            if (!Directory.Exists(path))
            {
                return false;
            }
            try
            {
                // Only files directly in the directory are listed, not files in subfolders.
                var files = new HashSet<string>(
                    Directory.EnumerateFiles(path).Select(Path.GetFileName)!,
                    StringComparer.OrdinalIgnoreCase);

                if (!RequiredFiles.All(files.Contains))
                {
                    return false;
                }
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
