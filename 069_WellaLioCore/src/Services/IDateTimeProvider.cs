/*
 * Supplies the current date and time, with its offset, asynchronously.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.Core.Services
{
    public interface IDateTimeProvider
    {
        Task<DateTimeOffset> GetNowAsync(CancellationToken cancellationToken);
    }
}
