// Stand-in for a device library that isn't available here: the binding of Swissbit's native WORM library
// (WormAPI) that SwissbitDrive calls to reach a real card. It lives beside 027's own types of this namespace
// (WormApiError, the Swissbit exceptions) because every call returns their WormApiError. No native library can be
// loaded here, so no card is ever found: SwissbitCardUtils refuses every drive before the library is called, and the
// bindings answer every call with WormApiError.NotImplemented; the card status block's layout (CardInfoPayload, read
// by BlockReader) is the library's and is not read here. The emulated card (SwissbitVolume) does not use any of it.
using System;
using VatRates;

namespace CyroRex.SwissbitWormApi
{
    /// <summary>The calls SwissbitDrive makes to the native WORM library.</summary>
    internal interface IWormApi
    {
        WormApiError Open(IntPtr[] context, byte[] mountPoint);

        WormApiError Close(IntPtr context);

        IntPtr GetMountPoint();

        WormApiError StartSelftests(IntPtr context, bool force);

        WormApiError SetLogDirectory(IntPtr context, byte[] directory, uint directoryLength);

        WormApiError IncrementSecurityCounter(IntPtr context);

        WormApiError AddSecurityLogEntry(IntPtr context, byte[] protectedData, uint protectedDataLength, byte[] unprotectedData, uint unprotectedDataLength);

        WormApiError ReadBlock(IntPtr context, byte[] buffer, out uint bufferLength);

        WormApiError GetSecurityCounter(IntPtr context, byte[] data, uint dataLength, byte[] result, ref uint resultLength, byte[] key, uint keyLength);

        WormApiError Dump(IntPtr context, byte[] buffer, uint address, uint blocksCount);

        WormApiError GetRandomData(IntPtr context, out uint keyId, byte[] modulus, out uint modulusLength, byte[] exponent, out uint exponentLength);

        WormApiError Initialize(IntPtr context, int paddingMode, byte[] encryptedKey, uint encryptedKeyLength, bool tcp64Bytes, bool fuse);

        WormApiError ClearErrors(IntPtr context);
    }

    /// <summary>Answers every call as not implemented: the native library is not there.</summary>
    internal abstract class UnavailableWormApi : IWormApi
    {
        public WormApiError Open(IntPtr[] context, byte[] mountPoint) => WormApiError.NotImplemented;

        public WormApiError Close(IntPtr context) => WormApiError.NotImplemented;

        public IntPtr GetMountPoint() => IntPtr.Zero;

        public WormApiError StartSelftests(IntPtr context, bool force) => WormApiError.NotImplemented;

        public WormApiError SetLogDirectory(IntPtr context, byte[] directory, uint directoryLength) => WormApiError.NotImplemented;

        public WormApiError IncrementSecurityCounter(IntPtr context) => WormApiError.NotImplemented;

        public WormApiError AddSecurityLogEntry(IntPtr context, byte[] protectedData, uint protectedDataLength, byte[] unprotectedData, uint unprotectedDataLength) => WormApiError.NotImplemented;

        public WormApiError ReadBlock(IntPtr context, byte[] buffer, out uint bufferLength)
        {
            bufferLength = 0;
            return WormApiError.NotImplemented;
        }

        public WormApiError GetSecurityCounter(IntPtr context, byte[] data, uint dataLength, byte[] result, ref uint resultLength, byte[] key, uint keyLength) => WormApiError.NotImplemented;

        public WormApiError Dump(IntPtr context, byte[] buffer, uint address, uint blocksCount) => WormApiError.NotImplemented;

        public WormApiError GetRandomData(IntPtr context, out uint keyId, byte[] modulus, out uint modulusLength, byte[] exponent, out uint exponentLength)
        {
            keyId = modulusLength = exponentLength = 0;
            return WormApiError.NotImplemented;
        }

        public WormApiError Initialize(IntPtr context, int paddingMode, byte[] encryptedKey, uint encryptedKeyLength, bool tcp64Bytes, bool fuse) => WormApiError.NotImplemented;

        public WormApiError ClearErrors(IntPtr context) => WormApiError.NotImplemented;
    }

    /// <summary>The 32-bit Windows binding.</summary>
    internal sealed class WindowsWormApi : UnavailableWormApi
    {
    }

    /// <summary>The 64-bit Linux binding.</summary>
    internal sealed class LinuxWormApi : UnavailableWormApi
    {
    }

    /// <summary>The binding for the other platforms.</summary>
    internal sealed class GenericWormApi : UnavailableWormApi
    {
    }

    internal static class SwissbitCardUtils
    {
        /// <summary>
        /// Refuses a drive that cannot be opened as a Swissbit card; without the native library that is every drive.
        /// </summary>
        public static void ThrowIfInvalidDrive(string driveIdentifier)
        {
            ArgumentNullException.ThrowIfNull(driveIdentifier);

            throw new SwissbitCardLookupException(SwissBitMessages.NoCardFound);
        }
    }

    /// <summary>The card's status block as the native library lays it out (the layout is the library's).</summary>
    internal abstract class CardInfoPayload
    {
    }

    internal static class BlockReader
    {
        /// <summary>Reads a block the native library returned; without the library there is none to read.</summary>
        public static T Read<T>(byte[] block) where T : class
            => throw new NotSupportedException("The Swissbit WORM library that lays out the card's status block is not available.");
    }
}
