/*
 * Declares an asynchronous write into a file stream that reports IMemoryStreamingStatus through a
 * progress callback, takes a cancellation token and yields a final status.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Data;

namespace WellaLio.Core.Services
{
    public interface IMemoryStreamer
    {
        Task<IMemoryStreamingStatus> WriteToAsync(FileStream stream, IProgress<IMemoryStreamingStatus> progress, CancellationToken cancellationToken);
    }
}
