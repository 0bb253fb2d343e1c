/*
 * A block record enumerator that reads from a plain stream and can be built only through Create.
 * Create puts together a SectorReader over the stream, a UTF-8 JsonSerializer2, and loggers taken
 * from one factory, then passes them to the base enumerator.
 */
#nullable enable

using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Text;

namespace Storage;

internal sealed class StreamProtocolClient : global::BlockStorage.BlockRecordEnumerator
{
	/// <summary>
	/// The constructor is private, so every instance goes through the argument checks in Create.
	/// </summary>
	private StreamProtocolClient(global::Storage.SectorReader reader, global::CollectionExtensions.BlockSource serializer, global::Microsoft.Extensions.Logging.ILogger<StreamProtocolClient> logger)
		: base(reader, serializer, logger)
	{
	}

	/// <summary>
	/// Both arguments are checked before anything is built. The stream is handed to SectorReader as
	/// it is, without wrapping.
	/// </summary>
	public static StreamProtocolClient Create(global::System.IO.Stream stream, global::Microsoft.Extensions.Logging.ILoggerFactory loggerFactory)
	{
		if (stream == null)
		{
			throw new global::System.ArgumentNullException(global::ExpressionNames.Strings.ax());
		}
		if (loggerFactory == null)
		{
			throw new global::System.ArgumentNullException(global::ExpressionNames.Strings.cp());
		}
		global::Microsoft.Extensions.Logging.ILogger<global::Storage.SectorReader> readerLogger = global::Microsoft.Extensions.Logging.LoggerFactoryExtensions.CreateLogger<global::Storage.SectorReader>(loggerFactory);
		global::Storage.SectorReader reader = new global::Storage.SectorReader(stream, readerLogger);
		// This serializer encodes and decodes text as UTF-8.
		global::BlockStorage.JsonSerializer2 serializer = new global::BlockStorage.JsonSerializer2(global::System.Text.Encoding.UTF8);
		global::Microsoft.Extensions.Logging.ILogger<StreamProtocolClient> logger = global::Microsoft.Extensions.Logging.LoggerFactoryExtensions.CreateLogger<StreamProtocolClient>(loggerFactory);
		return new StreamProtocolClient(reader, serializer, logger);
	}
}
