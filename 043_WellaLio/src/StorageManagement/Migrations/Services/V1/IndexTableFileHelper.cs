/*
 * Converts between storage serial numbers and index table file names of the form
 * `indexTable-<serial>.dat`. `GetFileName` strips characters that are invalid in file names from
 * the serial. `IsDefaultFileName` and `TryGetSafeSerialNumber` match a path's file name against
 * one shared pattern, and the latter also extracts the serial part.
 */
using WellaLio.Infrastructure.Storage.Core.Domain;
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace WellaLio.StorageManagement.Migrations.Services.V1
{
    internal static class IndexTableFileHelper
    {
        internal const string FileNameExtension = ".dat";

        /// <summary>
        /// Group 1 is the optional suffix of word characters. For example, `indexTable-AB12.dat`
        /// captures `AB12`, while `indexTable.dat` matches with an empty group.
        /// </summary>
        internal const string FileNamePattern = @"^indexTable(?:-(\w+))?.dat$";

        public static bool IsDefaultFileName(string indexTablePath)
        {
            string fileName = Path.GetFileName(indexTablePath);

            var regex = new Regex(FileNamePattern);
            var match = regex.Match(fileName);
            bool isDefaultName = match.Success;

            return isDefaultName;
        }

        public static string GetFileName(StorageId storageId)
        {
            if (storageId is null)
                throw new ArgumentNullException(nameof(storageId));

            string safeSerialNumber = GetSafeSerialNumber(storageId.SerialNumber);

            string fileName = $"indexTable-{safeSerialNumber}{FileNameExtension}";

            return fileName;
        }

        /// <summary>
        /// Splitting on every invalid character and joining with nothing removes those characters.
        /// For example, `AB/12` becomes `AB12`.
        /// </summary>
        private static string GetSafeSerialNumber(string serialNumber)
        {
            return String.Join("", serialNumber.Split(Path.GetInvalidFileNameChars()));
        }

        /// <summary>
        /// Returns false for a suffix-less `indexTable.dat`. It also returns false for a serial
        /// containing non-word characters such as `-`, because `\w+` cannot match it.
        /// </summary>
        public static bool TryGetSafeSerialNumber(string indexTablePath, out string safeSerialNumber)
        {
            string fileName = Path.GetFileName(indexTablePath);

            var regex = new Regex(FileNamePattern);
            var match = regex.Match(fileName);
            bool success = match.Success;

            if (success && 
                match.Groups.Count == 2 && 
                (!String.IsNullOrEmpty(match.Groups[1].Value)))
            {
                safeSerialNumber = (match.Groups[1].Value);
                return true;
            }

            safeSerialNumber = default;
            return false;
        }
    }
}
