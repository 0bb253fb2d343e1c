/*
 * Read-only view of a licence extension: both expiry dates, device limit, signature and version.
 */
using System;

namespace CyroRex.mPOS.Licence
{
    internal interface ILicenceExtensionContext
    {
        DateTime LicenceExpirationDate { get; }
        DateTime ExtensionExpirationDate { get; }
        byte MaxDevicesCount { get; }
        string Signature { get; }
        byte Version { get; }
    }
}
