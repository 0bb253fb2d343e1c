/*
 * Activity token that also exposes an IProgress<ProgressValue> for reporting progress before the
 * activity is terminated.
 */
using System;

namespace CyroRex.Portos.Link.Infrastructure.Services
{
    public interface IProgressActivityTerminationToken : IActivityTerminationToken
    {
        IProgress<ProgressValue> Progress { get; }
    }
}
