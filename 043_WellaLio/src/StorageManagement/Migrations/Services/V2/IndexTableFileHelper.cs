using WellaLio.Infrastructure.Storage.Core.Domain;
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace WellaLio.StorageManagement.Migrations.Services.V2
{
    /// <summary>
    /// V2 index table file names carry the storage id: "indexTable-{model}-{serial}.dat".
    /// </summary>
    internal static class IndexTableFileHelper
    {
        internal const string FileNameExtension = ".dat";

        /// <summary>
        /// The first group is greedy, so "indexTable-A-B-C.dat" gives model "A-B" and serial "C". A
        /// serial cannot contain '-'.
        /// </summary>
        internal const string FileNamePattern = @"^indexTable-(.+)-([^-]+)\.dat$";

        public static bool IsDefaultFileName(string indexTablePath)
        {
            return TryParseStorageId(indexTablePath, out _);
        }

        public static string GetFileName(StorageId storageId)
        {
            if (storageId is null)
                throw new ArgumentNullException(nameof(storageId));

            // Only characters invalid in file names are removed. A '-' stays, and a serial that
            // contains one does not parse back the same way.
            string safeSerialNumber = String.Join("", storageId.SerialNumber.Split(Path.GetInvalidFileNameChars()));

            return $"indexTable-{storageId.MemoryModel}-{safeSerialNumber}{FileNameExtension}";
        }

        public static bool TryParseStorageId(string indexTablePath, out StorageId storageId)
        {
            // Only the file name part is matched, and the match is case-sensitive.
            var match = Regex.Match(Path.GetFileName(indexTablePath) ?? string.Empty, FileNamePattern);

            if (match.Success && StorageModel.TryParse(match.Groups[1].Value, out var storageModel))
            {
                storageId = new StorageId(storageModel, match.Groups[2].Value);
                return true;
            }

            storageId = default;
            return false;
        }
    }
}
