/*
 * Declares a source of change tokens keyed by an ORPCode value.
 */
using Microsoft.Extensions.Primitives;
using WellaLio.Core.Data;

namespace WellaLio.Application.Services
{
    internal interface ISubjectChangeTokenProvider
    {
        IChangeToken GetChangeToken(ORPCode cashRegisterCode);
    }
}
