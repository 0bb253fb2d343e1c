/*
 * Declares one call that turns a MacInput into a MacResult, optionally given a separate key.
 */
#nullable enable

using System;
using App.Transport;
using ReceiptMapping;

namespace CashRegisterCache;

internal interface IMacCalculator : IReleaseNotifier, IKeyedCipher, IDisposable
{
    MacResult Compute(
        MacInput input,
        SymmetricKey? cbcMacKey = null
    );
}
