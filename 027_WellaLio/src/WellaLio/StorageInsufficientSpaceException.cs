using System;

namespace WellaLio;

/// <summary>
/// The storage has not enough free space for the data to be written.
/// </summary>
public class StorageInsufficientSpaceException : Exception
{
    public StorageInsufficientSpaceException(string message)
        : base(message)
    {
    }
}
