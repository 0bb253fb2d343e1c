using System;
using System.IO;

namespace VatRates;

/// <summary>
/// A directory of the record archive, named by its full path.
/// </summary>
internal abstract class StorageDirectory
{
    private readonly DirectoryInfo directory;

    protected StorageDirectory(DirectoryInfo directory)
    {
        this.directory = directory ?? throw new ArgumentNullException(nameof(directory));
    }

    public string FullName => directory.FullName;
}
