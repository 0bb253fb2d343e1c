/*
 * Streams memory contents into a Stream, optionally from a byte offset, reports
 * IMemoryStreamingStatus progress and returns a status.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Data;

namespace WellaLio.Core.Services
{
    public interface IMemoryFileStreamer
    {
        Task<IMemoryStreamingStatus> StreamToAsync(Stream stream, IProgress<IMemoryStreamingStatus> progress, CancellationToken cancellationToken);

        Task<IMemoryStreamingStatus> StreamToAsync(Stream stream, uint offsetBytes, IProgress<IMemoryStreamingStatus> progress, CancellationToken cancellationToken);
    }
}
