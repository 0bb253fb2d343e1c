/*
 * Holds settings for logging an index table restore result: a log level defaulting to Information,
 * and whether and how entries are serialized.
 */
using System;
using Microsoft.Extensions.Logging;
using WellaLio.Storage.Indexing.Services;

namespace WellaLio.Storage.Indexing.Extensions
{
	internal sealed class IndexTableRestoreResultLogOptions
	{
		public LogLevel LogLevel { get; set; } = LogLevel.Information;

		public Boolean PrintEntries { get; set; }

		public IEntryPointerSerializer EntrySerializer { get; set; }

		/// <summary>
		/// Passing null turns entry printing off.
		/// </summary>
		public void SerializeEntries(IEntryPointerSerializer entrySerializer)
		{
			EntrySerializer = entrySerializer;
			PrintEntries = entrySerializer != null;
		}
	}
}
