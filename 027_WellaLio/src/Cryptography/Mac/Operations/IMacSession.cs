/*
 * Extends the one-call MAC contract with session members that take data in ByteBlocks, with or
 * without an IV, and then finish with a key, padding mode and reset flag, complete, reset or
 * clear.
 */
#nullable enable

using System;
using App.Transport;
using CashRegisterCache;
using ReceiptMapping;

namespace Cryptography.Mac.Operations;

internal interface IMacSession : IMacCalculator, IReleaseNotifier, IKeyedCipher, IDisposable
{
    void Update(
        ByteBlock data
    );

    void Reset();

    void UpdateWithIv(
        ByteBlock data,
        ByteBlock iv
    );

    void Finish(
        SymmetricKey key,
        PaddingMode padding = PaddingMode.None,
        bool reset = true
    );

    void Complete();

    void Clear();
}
