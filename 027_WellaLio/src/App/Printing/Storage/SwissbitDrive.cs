/*
 * Wraps one Swissbit card, named by a drive string, behind the session, MAC, cipher and release
 * interfaces, and forwards each operation to a platform-specific IWormApi chosen in the
 * constructor. The native handle opens lazily. Each card operation first calls Require, which
 * opens the card and reads its status block on first use, and throws once the drive has been
 * disposed. Most operations also hold _syncRootInvalidate, the lock Dispose takes, while Require
 * serializes opening on _syncRootInit. Dispose closes the native handle, marks the DriveHandle
 * released and raises Invalidate so holders such as DriveCache can drop the instance.
 */
#pragma warning disable CS1591

using App.Transport;
using CashRegisterCache;
using Cryptography.Mac.Operations;
using Messages;
using CyroRex.SwissbitWormApi;
using ReceiptMapping;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace App.Printing.Storage
{
    internal sealed class SwissbitDrive : IMacSession, IMacCalculator, IReleaseNotifier, IKeyedCipher, IDisposable
    {
        /// <summary>
        /// Null until Initialize has opened the card and read its status; after Dispose it still
        /// holds the released handle, which is how IsDisposed tells a closed drive from a
        /// never-opened one.
        /// </summary>
        private DriveHandle? _context;
        /// <summary>
        /// Taken from the status block in Initialize; Compute passes it to the key derivation.
        /// </summary>
        private bool? _is32Bit;
        private readonly IWormApi _api;
        private readonly Encoding _encoding;

        /// <summary>
        /// Held by Dispose and by most card operations, so a call cannot run while the handle is
        /// being closed.
        /// </summary>
        private readonly object _syncRootInvalidate = new();
        /// <summary>
        /// Used only inside Require, so two threads cannot both open the card and overwrite
        /// _context.
        /// </summary>
        private readonly object _syncRootInit = new();

        /// <summary>Provides the link with invalidate event emmited before finalization chain.</summary>
        public event EventHandler? Invalidate;

        public SwissbitDrive(string driveIdentifier)
        {
            _api = CreateApi();
            DriveIdentifier = driveIdentifier ?? throw new ArgumentNullException(nameof(driveIdentifier));
            _encoding = Encoding.UTF8;
        }

        /// <summary>
        /// Picks the native binding from the first matching case in order: on Windows only a 32-bit
        /// process is accepted, then Android, then Linux, where a 64-bit process gets LinuxWormApi
        /// and a 32-bit one the generic binding. Any other platform throws.
        /// </summary>
        private static IWormApi CreateApi()
        {
            var is64BitProcess = Environment.Is64BitProcess;
            return Environment.OSVersion.Platform switch
            {
                _ when RuntimeInformation.IsOSPlatform(OSPlatform.Windows) => is64BitProcess
                    ? throw new PlatformNotSupportedException(
                        "Swix 64bit driver on Windows is available only as *.cs library. " +
                        "Set requested CPU to X86 or add reference to Newtonsoft.Json package.")
                    : new WindowsWormApi(),
                _ when OperatingSystem.IsAndroid() => new GenericWormApi(),
                _ when RuntimeInformation.IsOSPlatform(OSPlatform.Linux) => is64BitProcess
                    ? new LinuxWormApi()
                    : (IWormApi)new GenericWormApi(),
                _ => throw new PlatformNotSupportedException(Strings.GetTableString2645())
            };
        }

        public string DriveIdentifier { get; }

        /// <summary>Provides a value indicating if current card is initialized.</summary>
        [MemberNotNullWhen(true, nameof(_context), nameof(_is32Bit))]
        public bool IsInitialized
            => !(_context is null);

        /// <summary>Provides a value indicating if instance is finally disposed.</summary>
        /// <seealso cref="Dispose()"/>
        public bool IsDisposed
            => _context?.IsReleased ?? false;

        /// <summary>
        /// Returns the status read while opening the card on the first call, or null when the card
        /// was already open. GetStatus uses this to avoid reading the status block twice.
        /// </summary>
        [MemberNotNull(nameof(_context), nameof(_is32Bit))]
        private CardStatus? Require()
        {
            lock (_syncRootInit)
            {
                if (IsDisposed)
                {
                    throw new ObjectDisposedException(nameof(SwissbitDrive));
                }
                if (!IsInitialized)
                {
                    return Initialize();
                }
                return null;
            }
        }

        /// <summary>
        /// Opens the card and reads its status block; _context is assigned only after that read
        /// succeeds.
        /// </summary>
        [MemberNotNull(nameof(_context), nameof(_is32Bit))]
        private CardStatus Initialize()
        {
            SwissbitCardUtils.ThrowIfInvalidDrive(DriveIdentifier);
            // One-element array that Open fills with the native handle.
            var buffer = new IntPtr[1];
            // The open request is the UTF-8 bytes of the identifier followed by a suffix from the
            // string table.
            var payload = _encoding.GetBytes(DriveIdentifier + Strings.GetTableString2647());
            var status = _api.Open(buffer, payload);
            Trace.WriteLine($"Initialization of <{DriveIdentifier}>: {status}; Code: {(int)status}; OK.");
            status.ThrowIfError();
            var handle = new DriveHandle(buffer[0]);
            CardStatus result;
            // If reading the status fails, the freshly opened native handle is closed before
            // rethrowing, so no handle is left open without a DriveHandle to track it.
            try
            {
                result = ReadBlock(handle);
            }
            catch
            {
                _api.Close(handle.Pointer);
                throw;
            }
            _context = handle;
            _is32Bit = result.Has32BitPayload;
            if (!_is32Bit.Value)
            {
                throw new InvalidOperationException("This library IS 32BIT. 64bit payload cards are not supported.");
            }
            return result;
        }

        /// <summary>Closes the card and free native resources when not used anymore by the app.</summary>
        /// <seealso cref="IsDisposed"/>
        public void Dispose()
        {
            // A null or already released handle returns at once, so repeated calls are harmless.
            lock (_syncRootInvalidate)
            {
                var handle = _context;
                if (handle is null || handle.IsReleased)
                {
                    return;
                }
                // ThrowIfError runs before Release, so a failed close leaves the handle unreleased
                // and raises no Invalidate, and a later Dispose tries again.
                _api.Close(handle.Pointer).ThrowIfError();
                handle.Release();
                Invalidate?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Returns the mount point.</summary>
        /// <returns>Mount point or drive letter based on platform.</returns>
        public string GetMountPoint()
        {
            lock (_syncRootInvalidate)
            {
                _ = Require();
                // If the native call returns no string, the result is the literal text produced by
                // nameof, not the identifier's value.
                return Marshal.PtrToStringAnsi(_api.GetMountPoint()) ?? nameof(DriveIdentifier);
            }
        }

        /// <summary>
        /// Starts the self-tests, then writes the UTF-8 bytes of the directory text as the log
        /// directory.
        /// </summary>
        public void Update(ByteBlock directory)
        {
            if (directory is null)
            {
                throw new ArgumentNullException(nameof(directory));
            }

            _ = Require();
            _api.StartSelftests(_context!.Pointer, false);
            var payload = _encoding.GetBytes(directory.Value);
            _api
                .SetLogDirectory(_context.Pointer, payload, (uint)payload.Length)
                .ThrowIfError();
        }

        public void Reset()
        {
            _ = Require();
            // Asks the card to increment its security counter.
            _api.IncrementSecurityCounter(_context!.Pointer).ThrowIfError();
        }

        public void UpdateWithIv(ByteBlock protectedProperty, ByteBlock unprotectedProperty)
        {
            if (protectedProperty is null)
            {
                throw new ArgumentNullException(nameof(protectedProperty));
            }

            if (unprotectedProperty is null)
            {
                throw new ArgumentNullException(nameof(unprotectedProperty));
            }

            _ = Require();
            // Both properties are sent as UTF-8 bytes with their byte lengths, not their character
            // counts.
            var p1 = _encoding.GetBytes(protectedProperty.Value);
            var p2 = _encoding.GetBytes(unprotectedProperty.Value);
            _api.AddSecurityLogEntry(_context!.Pointer,
                p1, (uint)p1.Length,
                p2, (uint)p2.Length)
                .ThrowIfError();
        }

        public CardStatus GetStatus()
        {
            CardStatus? status;
            lock (_syncRootInvalidate)
            {
                status = Require();
                // On the call that opened the card, Require already returned the status, so the
                // block is read only when the card was open before.
                status = status ?? ReadBlock(_context);
            }
            return status;
        }

        private CardStatus ReadBlock(DriveHandle handle)
        {
            // The status block is read into a 512-byte buffer; ReadBlock overwrites bufferSize as
            // an out value, and the whole buffer is still handed to BlockReader.
            var bufferSize = (uint)512;
            var buffer = new byte[bufferSize];
            _api.ReadBlock(handle.Pointer, buffer, out bufferSize).ThrowIfError();
            return (CardStatus)BlockReader.Read<CardInfoPayload>(buffer);
        }

        /// <summary>
        /// Sends the input bytes and an optional derived key to the card and splits the reply
        /// buffer into one or two 32-byte digests.
        /// </summary>
        public MacResult Compute(MacInput unprotectedProperty, SymmetricKey? cbcMacKey = null)
        {
            if (unprotectedProperty is null)
            {
                throw new ArgumentNullException(nameof(unprotectedProperty));
            }
            lock (_syncRootInvalidate)
            {
                _ = Require();
                var is32Bit = _is32Bit.Value;
                var bufferSize = (uint)512;
                var buffer = new byte[bufferSize];

                // The key bytes depend on the input and on the 32-bit flag; without a key, the
                // length passed is 0.
                var keyData = cbcMacKey is not null ? cbcMacKey.AsKey(unprotectedProperty, is32Bit).ToArray() : null;
                var keyLength = keyData is not null ? keyData.Length : 0;
                // bufferSize goes in as 512 and comes back as the number of bytes the card wrote.
                _api.GetSecurityCounter(
                    _context!.Pointer,
                    unprotectedProperty.GetBytes(), (uint)unprotectedProperty.Length,
                    buffer, ref bufferSize,
                    keyData!, (uint)keyLength)
                    .ThrowIfError();
                // The first 32 bytes must form a non-empty digest, otherwise the call throws.
                var hash32 = new TrailerDigest(buffer.AsSpan(0, 32));
                if (hash32.IsEmpty)
                {
                    throw new SwissbitException("Secret is too short");
                }
                // If the card reports 64 bytes, bytes 32 to 63 become the second digest; if it
                // reports 32, the second digest is null.
                var hash64 = bufferSize > 32 ? new TrailerDigest(buffer.AsSpan(32, 32)) : (TrailerDigest?)null;
                // Any non-zero byte from offset 64 onward makes the call throw.
                if (!buffer.Skip(64).All(static b => b == 0))
                {
                    throw new SwissbitException("Not support yet");
                }
                return new MacResult(hash32, hash64);
            }
        }

        public BlockData ReadBlock(BlockAddress position)
        {
            // Reads exactly one 512-byte block at the given address.
            var buffer = new byte[512];
            lock (_syncRootInvalidate)
            {
                _ = Require();
                _api.Dump(_context!.Pointer, buffer, (uint)position, 1).ThrowIfError();
            }
            return new BlockData(buffer);
        }

        /// <summary>
        /// Reads count consecutive blocks in one Dump call; for example, count 3 gives a 1536-byte
        /// buffer, and count must lie between 1 and 127.
        /// </summary>
        public BlockData ReadBlocks(BlockAddress position, int count)
        {
            if (count <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(count), "must be positive");
            }
            if (count > 127)
            {
                throw new ArgumentOutOfRangeException(nameof(count), "Maximal 127 blocks per one request");
            }
            var buffer = new byte[512 * count];
            lock (_syncRootInvalidate)
            {
                _ = Require();
                _api.Dump(_context!.Pointer, buffer, (uint)position, (uint)count).ThrowIfError();
            }
            return new BlockData(buffer);
        }

        /// <summary>
        /// Gets a 64-byte and a 4-byte value from the card, encrypts a message that embeds the
        /// counter key with them, and passes the result to the card's Initialize together with the
        /// padding mode and flag.
        /// </summary>
        public void Finish(SymmetricKey counter, PaddingMode mode = PaddingMode.Enabled, bool tcp64bytes = true)
        {
            if (counter is null)
            {
                throw new ArgumentNullException(nameof(counter));
            }
            lock (_syncRootInvalidate)
            {
                _ = Require();
                var payload1 = new byte[64];
                var payload2 = new byte[4];
                var payload1Length = (uint)payload1.Length;
                var payload2Length = (uint)payload2.Length;
                // The returned lengths overwrite payload1Length and payload2Length; the arrays
                // keep their 64 and 4 bytes.
                _api.GetRandomData(_context!.Pointer, out _, payload1, out payload1Length, payload2, out payload2Length).ThrowIfError();

                var counterData = counter.ToArray();
                var aa = new byte[] { 1, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 1, };
                // The counter bytes overwrite the message from index 1, so they must fit in the 17
                // bytes after the first.
                Array.Copy(counterData, 0, aa, 1, counterData.Length);
                // payload1 serves as the modulus and payload2 as the exponent; TpmEncrypt reverses
                // both arrays in place.
                var ba = TpmEncrypt(aa, payload1, payload2);
                _api.Initialize(_context!.Pointer, (int)mode, ba, (uint)ba.Length, tcp64bytes, true).ThrowIfError();
            }
        }

        /// <summary>
        /// Pads msg to the modulus length in the PKCS#1 v1.5 encryption layout and raises it to the
        /// exponent modulo the modulus with BigInteger. Inputs arrive big-endian and the result is
        /// returned big-endian, n bytes long.
        /// </summary>
        private byte[] TpmEncrypt(byte[] msg, byte[] modulus, byte[] exponent)
        {
            var n = modulus.Length;
            // Padding length is modulus length minus message length: with a 64-byte modulus and an
            // 18-byte message it is 46 bytes, which are 0x00, 0x02, 43 random bytes in 1 to 255,
            // and a 0x00 separator.
            var temp = new byte[modulus.Length - msg.Length];
            temp[0] = 0x00;
            temp[1] = 0x02;
            for (var i = 2; i < temp.Length - 1; i++)
            {
                temp[i] = (byte)System.Security.Cryptography.RandomNumberGenerator.GetInt32(1, 256);
            }

            temp[temp.Length - 1] = 0;
            var tx1 = new byte[modulus.Length];
            Array.Copy(temp, 0, tx1, 0, temp.Length);
            Array.Copy(msg, 0, tx1, temp.Length, msg.Length);
            // BigInteger reads bytes little-endian, so each big-endian array is reversed before
            // conversion.
            Array.Reverse(tx1);
            tx1 = EncryptTPMFix(tx1);
            // These reversals change the caller's arrays in place.
            Array.Reverse(exponent);
            Array.Reverse(modulus);
            Array.Reverse(msg);
            modulus = EncryptTPMFix(modulus);
            exponent = EncryptTPMFix(exponent);
            msg = EncryptTPMFix(msg);
            // Computes padded message to the power of exponent, modulo modulus.
            var y1 = System.Numerics.BigInteger.ModPow(new System.Numerics.BigInteger(tx1), new System.Numerics.BigInteger(exponent), new System.Numerics.BigInteger(modulus));

            var y2 = y1.ToByteArray();
            var xx = new byte[n];
            // The little-endian result is copied into n bytes and reversed; a result shorter than
            // n ends up with leading zero bytes, for example a 63-byte result gets one leading
            // 0x00.
            Array.Copy(y2, xx, Math.Min(y2.Length, n));
            Array.Reverse(xx);
            return xx;
        }

        /// <summary>
        /// BigInteger treats a top byte with bit 0x80 set as negative, so a zero byte is appended
        /// after the most significant little-endian byte to keep the value positive, for example 64
        /// bytes ending in 0xC1 become 65 bytes.
        /// </summary>
        private byte[] EncryptTPMFix(byte[] aa)
        {
            if ((aa[aa.Length - 1] & 0x80) > 0)
            {
                var bb = new byte[aa.Length];
                Array.Copy(aa, bb, aa.Length);
                aa = new byte[bb.Length + 1];
                Array.Copy(bb, aa, bb.Length);
            }
            return aa;
        }

        /// <summary>
        /// Runs the card self-tests and throws on an error status.
        /// </summary>
        public void Complete()
        {
            lock (_syncRootInvalidate)
            {
                _ = Require();
                _api.StartSelftests(_context!.Pointer, false).ThrowIfError();
            }
        }

        /// <summary>
        /// Clears the card's error state and throws if the call reports an error.
        /// </summary>
        public void Clear()
        {
            lock (_syncRootInvalidate)
            {
                _ = Require();
                _api.ClearErrors(_context!.Pointer).ThrowIfError();
            }
        }

        /// <summary>
        /// Holds the native pointer and a released flag. Pointer throws once released, so no call
        /// can use a closed handle.
        /// </summary>
        private record DriveHandle : IDisposable
        {
            private readonly IntPtr _pointer;

            public DriveHandle(IntPtr pointer)
            {
                _pointer = pointer;
            }

            public bool IsReleased { get; private set; }

            internal IntPtr Pointer
            {
                get
                {
                    ThrowIfReleased();
                    return _pointer;
                }
            }

            /// <summary>
            /// Only sets the flag; closing the native handle is left to SwissbitDrive.Dispose,
            /// which calls _api.Close before this.
            /// </summary>
            public void Release()
                => IsReleased = true;

            public void Dispose()
                => Release();

            private void ThrowIfReleased()
            {
                if (IsReleased)
                {
                    throw new InvalidOperationException($"{nameof(DriveHandle)} already released.");
                }
            }
        }
    }
}
#pragma warning restore CS1591
