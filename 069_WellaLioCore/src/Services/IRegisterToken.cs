/*
 * Public view of a register token: the original and current requests with their contexts, the
 * result, the last exception, the RegisterState and an Initialized flag, plus StateChanged and
 * Error events.
 */
using System;
using System.IO;
using WellaLio.Core.Data;

namespace WellaLio.Core.Services
{
    public interface IRegisterToken
    {
        event EventHandler<RegisterStateChange> StateChanged;

        event EventHandler<ErrorEventArgs> Error;

        RegisterTokenRequestContext OriginalRequestContext { get; }

        RegistrationRequest OriginalRequest { get; }

        RegistrationRequest Request { get; }

        RegisterTokenRequestContext RequestContext { get; }

        RegistrationResult Result { get; }

        Exception LastError { get; }

        RegisterState State { get; }

        bool Initialized { get; }
    }
}
