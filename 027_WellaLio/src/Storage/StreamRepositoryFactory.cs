/*
 * Builds a block record enumerator over a stream supplied by the caller. Create checks both
 * arguments, wraps the stream in a BlockStreamReader with its own logger, and pairs it with a
 * UTF-8 JsonSerializer2. The constructor is private, so Create is the only way to get an instance.
 */
using System;
using System.IO;
using System.Text;
using BlockStorage;
using CollectionExtensions;
using GarleLia.Results;
using Microsoft.Extensions.Logging;

namespace Storage;

/// <summary>
/// Enumerates the records stored in a block stream.
/// </summary>
internal sealed class StreamRepositoryFactory : BlockRecordEnumerator
{
  private StreamRepositoryFactory(
    BlockStreamReader reader,
    BlockSource serializer,
    ILogger<StreamRepositoryFactory> logger)
    : base(reader, serializer, logger)
  {
  }

  public static StreamRepositoryFactory Create(Stream stream, ILoggerFactory loggerFactory)
  {
    if (stream is null)
      throw new ArgumentNullException(nameof(stream));

    if (loggerFactory is null)
      throw new ArgumentNullException(nameof(loggerFactory));

    var readerLogger = loggerFactory.CreateLogger<BlockStreamReader>();
    var reader = new BlockStreamReader(stream, readerLogger);
    // The serializer is fixed to UTF-8 no matter where the stream comes from.
    var serializer = new JsonSerializer2(Encoding.UTF8);
    var logger = loggerFactory.CreateLogger<StreamRepositoryFactory>();

    return new StreamRepositoryFactory(reader, serializer, logger);
  }
}
