/*
 * Declares the adapter register token's controls: Initialize with a cancellation token, Register
 * and Cancel, together with its events and disposal.
 */
using System;
using System.Threading;

namespace Adapters
{
    internal interface IRegisterTokenController : IRegisterTokenEvents, IDisposable
    {
        void Cancel();
        void Initialize(CancellationToken cancellationToken);
        void Register();
    }
}
