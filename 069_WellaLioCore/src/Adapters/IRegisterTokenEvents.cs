using System;
using System.IO;
using WellaLio.Core.Data;
using WellaLio;

namespace Adapters
{
    /// <summary>
    /// Read access is through methods rather than properties. Each Subscribe has a matching
    /// Unsubscribe that must be called with the same handler instance.
    /// </summary>
    internal interface IRegisterTokenEvents : IDisposable
    {
        void SubscribeError(EventHandler<RegisterRequestStateChange> handler);
        void UnsubscribeError(EventHandler<RegisterRequestStateChange> handler);
        void SubscribeError(EventHandler<ErrorEventArgs> handler);
        void UnsubscribeError(EventHandler<ErrorEventArgs> handler);
        Exception LastError();
        RegistrationRequest Request();
        RegisterRequestState State();
        RegistrationResult Result();
    }
}
