using Cryptography.Mac.Operations;

namespace App.Transport;

/// <summary>
/// Opens the Swissbit card (a real card or its emulated image) that the storage works on.
/// </summary>
internal interface IImageStorage
{
    IMacSession Mount(string? mountPoint);
}
