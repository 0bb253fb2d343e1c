/*
 * Carries the outcome of a file lookup: the resolved directory or file path, whether it named a
 * single file, and the matched data source paths, which must not be null.
 */
using WellaLio.Core.Extensions;
using System.Collections.Generic;
using System.IO;

namespace WellaLio.StorageManagement.Migrations.Domain
{
    internal sealed class FileLookupResult
    {
        public FileLookupResult(string path, bool isFilePath, string[] dataSources)
        {
            if (dataSources == null)
            {
                throw new System.ArgumentNullException(nameof(dataSources));
            }

            Path = path;
            IsFilePath = isFilePath;
            DataSources = dataSources.ToReadOnlyCollection();
        }

        public string Path { get; }

        public bool IsFilePath { get; }

        public IReadOnlyList<string> DataSources { get; }
    }
}
