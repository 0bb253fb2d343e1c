/*
 * Narrows the inherited Result to the RegistrationResult subtype TResult by hiding the base
 * property with new.
 */
using System;
using WellaLio.Core.Data;

namespace Adapters
{
    internal interface ITypedRegisterToken<TResult> : IRegisterTokenEvents, IDisposable
        where TResult : RegistrationResult
    {
        new TResult Result { get; }
    }
}
