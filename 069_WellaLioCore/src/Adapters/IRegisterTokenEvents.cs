/*
 * Exposes the observable state of a register request. It has a ChangedState event and a Faulted
 * event that carries ErrorEventArgs, plus the request, its current RegisterRequestState, its
 * result and the last exception.
 */
using System;
using System.IO;
using WellaLio.Core.Data;
using WellaLio;

namespace Adapters
{
    internal interface IRegisterTokenEvents : IDisposable
    {
        event EventHandler<RegisterRequestStateChange> ChangedState;
        event EventHandler<ErrorEventArgs> Faulted;
        Exception LastError { get; }
        RegistrationRequest Request { get; }
        RegisterRequestState State { get; }
        RegistrationResult Result { get; }
    }
}
